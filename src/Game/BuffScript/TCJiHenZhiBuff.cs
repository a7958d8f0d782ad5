/*
 * Holds a counter that callers raise with AddValue and lower with ReduceValue, and turns it into
 * flat bonuses to max HP, attack, defence and regen. Each change calls OperateBuff. _onOperateBuff
 * removes the previous bonus through Reset before adding one sized to the current count, keeping
 * current HP at the same fraction of max. _onInvalid removes the bonus and zeroes the counter.
 */
using UnityEngine;

namespace Game.BuffScript
{
    //恨值Buff：每点恨值：
    //1、	生命增强点数*5
    //2、	攻击增强点数*1
    //3、	防御增强点数*1
    //4、	恢复增强点数*1
    public class TCJiHenZhiBuff : TCBuffScript
    {        
        private int m_Value;

        //Buff增加的属性
        protected int m_HpMax;
        protected int m_Atk;
        protected int m_Def;
        protected int m_Regen;



        public TCJiHenZhiBuff(TCBuffInstance buff)
            : base(buff)
        {

        }

         //初始化
        public override void Initialize()
        {
            base.Initialize();            
        }

        /// <summary>
        /// A value of zero is ignored. Negative values are not rejected and are added as given.
        /// </summary>
        public void AddValue(int value)
        {
            if (value != 0)
            {
                m_Value += value;                
                OperateBuff();

            }
           
        }

        public void ReduceValue(int value)
        {
            // Does nothing when the counter is already zero, and clamps at zero; for example, a
            // counter of 3 reduced by 5 ends at 0, not -2.
            if (m_Value != 0 && value != 0)
            {
                m_Value -= value;
                if (m_Value < 0)
                {
                    m_Value = 0;
                }

                OperateBuff();
            }
            
        }

        public int value
        {
            get { return m_Value; }
        }
        

        protected override void _onOperateBuff()
        {
            Reset();
            if (m_Value > 0)
            {
                // Example: a count of 4 gives +20 max HP and +4 each to attack, defence and regen.
                m_HpMax = m_Value * 5;
                m_Atk = m_Value;
                m_Def = m_Value;
                m_Regen = m_Value;

                float oldHpPercent = actor.hp / actor.hpMax;

                actor.buffProperties.hpMax += m_HpMax;
                actor.SetHp(actor.hpMax * oldHpPercent, false);
                actor.buffProperties.atk += m_Atk;
                actor.buffProperties.def += m_Def;
                actor.buffProperties.regen += m_Regen;
            }

            

        }

        /// <summary>
        /// Subtracts what the last call added and zeroes the fields, so _onOperateBuff can rebuild
        /// from nothing.
        /// </summary>
        private void Reset()
        {           

            float oldHpPercent = actor.hp / actor.hpMax;

            actor.buffProperties.hpMax -= m_HpMax;
            actor.SetHp(actor.hpMax * oldHpPercent, false);
            actor.buffProperties.atk -= m_Atk;
            actor.buffProperties.def -= m_Def;
            actor.buffProperties.regen -= m_Regen;
            m_HpMax = 0;
            m_Atk = 0;
            m_Def = 0;
            m_Regen = 0;
        }

        protected override void _onInvalid()
        {
            Reset();
            // The counter is cleared after Reset, so a later AddValue starts counting from zero.
            m_Value = 0;
        }
    }
}
