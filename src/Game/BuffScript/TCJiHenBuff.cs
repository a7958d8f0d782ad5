/*
 * Adds flat bonuses to max HP, attack, defence and regen for each attribute point the player has
 * spent beyond 25. PlayerInfoUpdate computes the spent points and calls OperateBuff only when that
 * count changes. _onOperateBuff removes the previous bonus via Reset and applies the new one,
 * keeping current HP at the same fraction of max. _onInvalid strips the bonus and _onDestroy stops
 * listening.
 */
using UnityEngine;

namespace Game.BuffScript
{
    //仇恨Buff：已分配属性点大于25时，每超出1点：
    //1、	生命增强点数*5
    //2、	攻击增强点数*1
    //3、	防御增强点数*1
    //4、	恢复增强点数*1
    public class TCJiHenBuff : TCBuffScript, TCPlayerManager.IPlayerInfoUpdate
    {
        /// <summary>
        /// The spent-point count seen last, starting at 0; _onOperateBuff also reads it as its
        /// input.
        /// </summary>
        private int m_OldAttrPoint;
        private int m_Value;

        //Buff增加的属性
        protected int m_HpMax;
        protected int m_Atk;
        protected int m_Def;
        protected int m_Regen;



        public TCJiHenBuff(TCBuffInstance buff)
            : base(buff)
        {

        }

        //初始化
        public override void Initialize()
        {
            base.Initialize();
            Singleton<TCPlayerManager>.Instance.RegisterListener(this, TCPlayerManager.UpdateInfo.Attribute);
        }

        public void PlayerInfoUpdate(TCPlayer player, TCPlayerManager.UpdateInfo type)
        {
            TCCombatPlayer.AttributePointStruct attrPoint = player.combat.attributePoint;
            // Spent points are the total minus the unspent ones; for example, 40 total with 10
            // left gives 30.
            int curAttrPoint = attrPoint.totalPoint - attrPoint.leftPoint;
            if (m_OldAttrPoint != curAttrPoint)
            {
                m_OldAttrPoint = curAttrPoint;
                OperateBuff();
            }

        }

        protected override void _onOperateBuff()
        {
            Reset();
            if (m_OldAttrPoint > 25)
            {
                // Example: 30 spent gives m_Value 5, so +25 max HP and +5 each to attack, defence
                // and regen. At 25 or fewer, nothing is added after Reset.
                m_Value = m_OldAttrPoint - 25;
                m_HpMax = m_Value * 5;
                m_Atk = m_Value;
                m_Def = m_Value;
                m_Regen = m_Value;

                // The ratio is taken after Reset removed the old bonus, and HP is rescaled right
                // after max HP changes.
                float oldHpPercent = actor.hp / actor.hpMax;

                actor.buffProperties.hpMax += m_HpMax;
                actor.SetHp(actor.hpMax * oldHpPercent, false);
                actor.buffProperties.atk += m_Atk;
                actor.buffProperties.def += m_Def;
                actor.buffProperties.regen += m_Regen;
            }
        }

        /// <summary>
        /// Undoes exactly the last applied amounts and zeroes them. When max HP drops, HP is
        /// rescaled to keep its fraction.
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
        }

        protected override void _onDestroy()
        {
            Singleton<TCPlayerManager>.Instance.UnregisterListener(this, TCPlayerManager.UpdateInfo.Attribute);
            base._onDestroy();
        }
    }
}
