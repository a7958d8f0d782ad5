/*
 * Script step that adds a buff to the player or to a monster. The parameter is "buffId|targetId",
 * where a target of 0 means the player and any other value is a monster's config id.
 */
using UnityEngine;

namespace Game.Script
{
    public class TCScriptCreateBuff : TCScript
    {
        public new const string name = "CreateBuff";

        protected int m_BuffId;
        protected int m_TargetId;

        public TCScriptCreateBuff()
        {
            m_Name = TCScriptCreateBuff.name;
        }

        #region 解析函数

        /// <summary>
        /// Uses only the first field, the buff id, to look up its config.
        /// </summary>
        public static TCBuffConfig ParseBuffConfig(string param)
        {
            string[] tmp = param.Split('|');
            return TCBuffManager.Instance.GetBuffConfig(int.Parse(tmp[0]));
        }

        #endregion

        protected override bool _ParseParams(string param)
        {
            string[] tmp = param.Split('|');
            m_BuffId = int.Parse(tmp[0]);
            // int.Parse throws when the second field is missing, so a target id must always be
            // given, even when it is 0.
            m_TargetId = int.Parse(tmp[1]);
            return true;
        }

        protected override bool _onExcute(TCActor actor)
        {
            // Target 0 selects the player; no alive check is made on this path.
            if (m_TargetId == 0)
            {
                TCPlayer player = TCPlayerManager.Instance.player;
                TCBuffInstance buffInstance = TCBuffManager.Instance.CreateBuffInstance(m_BuffId);
                if (buffInstance != null)
                {
                    TCBuffQueue.Instance.AddPlayerBuff(buffInstance, player);
                    return true;
                }
                else
                {
                    Debug.LogError("创建buff " + m_BuffId + "失败");
                }
            }
            else
            {
                // A target that is missing, is not a TCMonster, or is dead takes the else branch
                // below and counts as success without adding anything.
                TCMonster monster = TCActorManager.Instance.GetActorByConfigId(m_TargetId) as TCMonster;
				if(monster != null && monster.alive)
				{
                    TCBuffInstance buffInstance = TCBuffManager.Instance.CreateBuffInstance(m_BuffId);
                    if (buffInstance != null)
                    {
                        TCBuffQueue.Instance.AddMonsterBuff(monster, buffInstance);
                        return true;
                    }
                    else
                    {
                        Debug.LogError("创建buff " + m_BuffId + "失败");
                    }
				}else
				{
					return true;
				}
            }
            // Only reached when CreateBuffInstance returns null.
            return false;
        }
    }
}
