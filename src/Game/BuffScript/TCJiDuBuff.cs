/*
 * Gives the buffed actor a percentage bonus to max HP, attack, defence and regen, and the
 * percentage is chosen from the player's equipment stats. It listens for player attribute updates.
 * PlayerInfoUpdate caches the four equipment values, derives a combined score, picks a tier into
 * m_Value and calls OperateBuff, which leads to _onOperateBuff. That method first reverses the
 * previous bonus through Reset and then adds a fresh one, so the m_HpMax to m_Regen fields hold
 * exactly what is currently added to buffProperties. _onInvalid removes the bonus and _onDestroy
 * stops listening.
 */
using UnityEngine;
namespace Game.BuffScript
{
    //挤独Buff：战斗属性不大于16时+0%，大于16时+10%，大于32时+15%，大于48时+20%，大于64时+25%
    //战斗属性：血量/2+攻击+防御+恢复
    public class TCJiDuBuff : TCBuffScript, TCPlayerManager.IPlayerInfoUpdate
    {
        /// <summary>
        /// Current bonus fraction, one of 0, 0.1, 0.15, 0.2 or 0.25; it stays 0 until the first
        /// attribute update that changes the equipment values.
        /// </summary>
        private float m_Value;
        private float m_AttrSum;


        //Buff增加的属性
        protected int m_HpMax;
        protected int m_Atk;
        protected int m_Def;
        protected int m_Regen;

        /// <summary>
        /// Last seen equipment values. The tier is recomputed only when one of the four differs
        /// from this copy, so repeated updates with unchanged gear do nothing.
        /// </summary>
        private TCCombatProperty m_OldProperties = new TCCombatProperty();

        public TCJiDuBuff(TCBuffInstance buff)
            : base(buff)
        {
            m_Value = 0;
        }

        //初始化
        public override void Initialize()
        {
            base.Initialize();
            Singleton<TCPlayerManager>.Instance.RegisterListener(this, TCPlayerManager.UpdateInfo.Attribute);
        }

        public void PlayerInfoUpdate(TCPlayer player, TCPlayerManager.UpdateInfo type)
        {
            TCCombatProperty p = player.combat.equipProperties;
            if (p.atk != m_OldProperties.atk ||
                p.def != m_OldProperties.def ||
                p.hpMax != m_OldProperties.hpMax ||
                p.regen != m_OldProperties.regen)
            {
                // Copying before computing means the next update compares against these values.
                m_OldProperties.atk = p.atk;
                m_OldProperties.def = p.def;
                m_OldProperties.hpMax = p.hpMax;
                m_OldProperties.regen = p.regen;
                //战斗属性计算
                m_AttrSum = m_OldProperties.hpMax / 2 + m_OldProperties.atk + m_OldProperties.def + m_OldProperties.regen;
                //根据战斗属性，来确定挤独值
                if (m_AttrSum > 64)
                {
                    m_Value = 0.25f;
                }
                else if (m_AttrSum > 48)
                {
                    m_Value = 0.20f;
                }
                else if (m_AttrSum > 32)
                {
                    m_Value = 0.15f;
                }
                else if (m_AttrSum > 16)
                {
                    m_Value = 0.1f;
                }
                else
                {
                    m_Value = 0f;
                }
                // Example: hpMax 40, atk 10, def 8, regen 5 give 40/2 + 10 + 8 + 5 = 43, which is
                // not above 48 but is above 32, so the tier is 0.15. The checks run from the
                // highest threshold down, so the first match wins.
                OperateBuff();
            }
        }

        protected override void _onOperateBuff()
        {
            Reset();

            // The HP ratio is taken after Reset has removed the old bonus. Raising max HP then
            // scales current HP proportionally instead of leaving it at its old absolute value.
            float oldHpPercent = actor.hp / actor.hpMax;

            //计算挤独后的总属性
            m_HpMax = (int)(actor.baseProperties.hpMax * m_Value);
            m_Atk = (int)(actor.baseProperties.atk * m_Value);
            m_Def = (int)(actor.baseProperties.def * m_Value);
            m_Regen = (int)(actor.baseProperties.regen * m_Value);
            actor.buffProperties.hpMax += m_HpMax;
            // SetHp follows the max HP change directly, so HP is rescaled against the new max.
            actor.SetHp(actor.hpMax * oldHpPercent, false);
            actor.buffProperties.atk += m_Atk;
            actor.buffProperties.def += m_Def;
            actor.buffProperties.regen += m_Regen;
        }

        /// <summary>
        /// Subtracts exactly the amounts added last time and then zeroes them, so a second call in
        /// a row leaves buffProperties unchanged.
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
            // Unregisters with the same update category that Initialize used.
            Singleton<TCPlayerManager>.Instance.UnregisterListener(this, TCPlayerManager.UpdateInfo.Attribute);
            base._onDestroy();
        }
    }
}
