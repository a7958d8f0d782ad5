/*
 * Level-based buff built on TCAttrBuff. Each AddLevel call, up to level 5, sets flat values of -30
 * max HP and +15 defence per level, and TriggerBuff lets the base attribute logic apply them.
 */
using UnityEngine;

namespace Game.BuffScript
{
    #region "怒火攻心"物理Buff    
    //怒火攻心】（玩家专用怒火HP上限-30*等级防御+15*等级）
    //满等级后不可再升级
    public class TCNuHuoGongXingBuff : TCAttrBuff
    {

        protected int m_level;
        
        public TCNuHuoGongXingBuff(TCBuffInstance buff)
            : base(buff)
        {
            m_level = 0;
        }

        public void AddLevel()
        {
            // Levels run from 1 to 5. At level 5 the values are -150 max HP and +75 defence, and
            // further calls do nothing.
            if (m_level < 5)
            {
                m_level++;
                isPercentDef = false;
                m_ValueDef = m_level * 15;
                isPercentHpMax = false;
                m_ValueHpMax = m_level * -30;
                TriggerBuff();
            }
        }
        
        public override void Initialize()
        {
            base.Initialize();

        }

        public override string ParseDescripe()
        {
            // The max HP value is negated for display, so level 2 shows "60" and "30".
            return ParseDescripe(new string[] { (-1 * m_ValueHpMax).ToString(), m_ValueDef.ToString() });
        }
                
    }
    #endregion
}
