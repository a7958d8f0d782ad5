/*
 * Script step that removes a buff from the player or from a monster, using the same
 * "buffId|targetId" format as the create-buff step. A target of 0 means the player. A missing buff
 * or missing monster still counts as success, so execution fails only through parsing exceptions.
 */
using UnityEngine;

namespace Game.Script
{
    public class TCScriptRemoveBuff : TCScript
    {
        public new const string name = "RemoveBuff";

        protected int m_BuffId;
        protected int m_TargetId;

        public TCScriptRemoveBuff()
        {
            m_Name = TCScriptRemoveBuff.name;
        }

        #region 解析函数

        /// <summary>
        /// Only the first field is read; int.Parse throws if it is not a number.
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
            m_TargetId = int.Parse(tmp[1]);
            return true;
        }

        protected override bool _onExcute(TCActor actor)
        {
            // For the player, the buff is looked up by id in the buff queue and removed only if
            // present.
            if (m_TargetId == 0)
            {
                TCBuffInstance buffInsatnce = TCBuffQueue.Instance.GetPlayerBuff(m_BuffId);
                if (buffInsatnce != null) 
                {
                    TCBuffQueue.Instance.RemovePlayerBuff(buffInsatnce,true);
                }
                return true;
            }
            else
            {
                // Unlike the create step, this path does not check whether the monster is alive
                // before looking up its buff.
                TCMonster monster = TCActorManager.Instance.GetActorByConfigId(m_TargetId) as TCMonster;
                if (monster != null)
                {
                    TCBuffInstance buffInstance = TCBuffQueue.Instance.GetMonsterBuff(monster, m_BuffId);
                    if (buffInstance != null)
                    {
                        TCBuffQueue.Instance.RemoveMonsterBuff(monster, buffInstance, true);
                    }
                    return true;
                }
                else
                {
                    return true;
                }
            }
        }
    }
}
