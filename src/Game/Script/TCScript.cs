/*
 * Base class for script steps. Excute passes the raw parameter string to the subclass's
 * _ParseParams, which fills its fields, and only then calls _onExcute for the acting actor. On
 * either failure it logs the actor's config id, the script id and m_Name, and returns false.
 */
using UnityEngine;

namespace Game.Script
{
    public abstract class TCScript
    {
        protected string m_Name;
        
        #region 私有函数
        
        protected abstract bool _ParseParams(string param);
        protected abstract bool _onExcute(TCActor actor);

        #endregion

        #region 公有函数

        public TCScript()
        {
            m_Name = "ScritpBase";
        }

        public string GetScriptName()
        {
            return m_Name;
        }

        /// <summary>
        /// Parsing and execution are tied together here, so a step's fields always come from the
        /// parameter passed in the same call.
        /// </summary>
        public bool Excute(TCActor actor, int scriptId, string param)
        {
            if (!_ParseParams(param))
            {
                Debug.LogError("对象" + actor.config.id + "执行脚本" + scriptId + "的子脚本" + m_Name + "时，解析参数：" + param + "失败");
                return false;
            }
            if (!_onExcute(actor))
            {
                Debug.LogError("对象" + actor.config.id + "执行脚本" + scriptId + "的子脚本" + m_Name + "失败！");
                return false;
            }
            return true;
        }

        #endregion

    }
}
