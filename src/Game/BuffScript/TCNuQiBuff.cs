/*
 * Level-based attack buff built on TCAttrBuff. The level sets a flat attack value of 20 per level,
 * and TriggerBuff lets the base class apply it. AddLevel steps up one level at a time up to 5,
 * while SetLevel jumps straight to a given level.
 */
using UnityEngine;

namespace Game.BuffScript
{
    #region "怒气"物理Buff    
    //怒气】（玩家专用怒气ATK+20*等级）
    //满等级后不可再升级
    public class TCNuQiBuff : TCAttrBuff
    {

        protected int m_level;
        
        public TCNuQiBuff(TCBuffInstance buff)
            : base(buff)
        {
            m_level = 0;
        }

        public void AddLevel()
        {
            if (m_level < 5)
            {
                m_level++;
                isPercentAtk = false;
                // Example: the third level gives +60 attack.
                m_ValueAtk = m_level * 20;
                TriggerBuff();
            }
        }

        public void SetLevel(int i)
        {
            // SetLevel accepts only 0 to 4, so level 5 is reached only through AddLevel.
            // SetLevel(0) sets attack to +0 and still triggers.
            if (i < 5 && i >= 0)
            {
                m_level = i;
                isPercentAtk = false;
                m_ValueAtk = m_level * 20;
                TriggerBuff();
            }
        }

       
        public override void Initialize()
        {
            base.Initialize();

        }

        public int level
        {
            get { return m_level; }
        }

        public override string ParseDescripe()
        {
            return ParseDescripe(new string[] { m_ValueAtk.ToString(), m_level.ToString() });
        }
                
    }
    #endregion
}
