/*
 * Scales the holder's stats to the player's base attack. It listens to the player's attribute
 * updates, and each time the player's base atk changes, it strips the previous bonus and applies a
 * new one. The bonus is extra max hp equal to the player's atk, plus 20% of that atk added to atk,
 * def and regen. Current hp is rescaled around each max hp change. Invalidation strips the bonus,
 * and destruction drops the listener.
 */
using UnityEngine;
using Game.BuffScript;

/****************** boss狂暴buff ******************
 * A：怪物
 * B：血量上限 生命回复 攻击 防御
 * I：
 * 
 * A----33----------------------
 */

namespace Game.BuffScript
{
    /// <summary>
    /// Buff钩子
    /// </summary>
    public class TCFuryBuff : TCBuffScript, TCCombat.ICombatAttrUpdate
    {
        /// <summary>
        /// Player base atk seen at the last recompute; it starts at 0, so the first update with a
        /// nonzero atk applies the bonus.
        /// </summary>
        protected float m_OldAtk;
        protected int m_HpMax;
        protected int m_Atk;
        protected int m_Def;
        protected int m_Reg;

        public TCFuryBuff(TCBuffInstance buff)
            : base(buff)
        {

        }
        public override void Initialize()
        {
            Singleton<TCPlayerManager>.Instance.player.combat.RegisterAttrListener(TCCombat.CombatAttrType.Attr, this);
        }
        public void OnAttrUpdate(TCCombat.CombatAttrType type, TCCombat combat)
        {
            if (type == TCCombat.CombatAttrType.Attr)
            {
                if (m_OldAtk != combat.baseProperties.atk)
                {
                    m_OldAtk = combat.baseProperties.atk;
                    OperateBuff();
                }
            }
        }
        protected override void _onOperateBuff()
        {
            Reset();

            // Player atk 50 gives +50 max hp and +10 each to atk, def and regen; the casts
            // truncate, so atk 14 gives +2.
            m_HpMax = (int)m_OldAtk;
            m_Atk = (int)(m_OldAtk * 0.2f);
            m_Def = (int)(m_OldAtk * 0.2f);
            m_Reg = (int)(m_OldAtk * 0.2f);

            // The hp ratio is taken before max hp changes and applied after, so a holder at half
            // hp is set back to half of the new maximum.
            float rateValue = actor.hp / actor.hpMax;
            actor.buffProperties.hpMax += m_HpMax;
            actor.SetHp(rateValue * actor.hpMax);

            actor.buffProperties.atk += m_Atk;
            actor.buffProperties.def += m_Def;
            actor.buffProperties.regen += m_Reg;
        }

        private void Reset()
        {
            float rateValue = actor.hp / actor.hpMax;
            actor.buffProperties.hpMax -= m_HpMax;
            actor.SetHp(rateValue * actor.hpMax);

            actor.buffProperties.atk -= m_Atk;
            actor.buffProperties.def -= m_Def;
            actor.buffProperties.regen -= m_Reg;
            // Zeroing the fields makes a second Reset subtract nothing.
            m_HpMax = 0;
            m_Atk = 0;
            m_Def = 0;
            m_Reg = 0;
        }
        protected override void _onInvalid()
        {
            Reset();
        }
        protected override void _onDestroy()
        {
            Singleton<TCPlayerManager>.Instance.player.combat.UnregisterAttrListener(this);
            base._onDestroy();
        }
    }
}
