/*
 * Reflects half of each hit the wearer takes back onto the other combatant as Pure damage, with
 * this script's buff passed as the source. Initialize subscribes to UnderAttack events, and
 * _onDestroy removes the listener; the OperateBuff and invalidation hooks only call an empty
 * Reset.
 */
using UnityEngine;

namespace Game.BuffScript
{
    /// ID：1001
    /// 第二个具体装备道具脚本
    /// 表示：反弹50%受到的伤害
    public class TCEquipEffect_1001Buff : TCBuffScript, TCCombat.ICombatAction
    {
        protected float m_Damage = 0.50f;

        public TCEquipEffect_1001Buff(TCBuffInstance buff)
            : base(buff)
        {

        }

        public override void Initialize()
        {
            base.Initialize();
            actor.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);
        }

        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            if (action == TCCombat.CombatAction.UnderAttack)
            {
                // No reflection happens when either the wearer or the other combatant is no longer
                // alive.
                if (this.actor.alive && target.alive)
                {
                    // For example, a hit of 40 reflects 20; the clamp keeps the reflected amount
                    // at or below the hit.
                    float no = damage * m_Damage;
                    if (no > damage)
                    {
                        no = damage;
                    }
                    // 反弹伤害
                    target.Hurt(no, TCCommon.AttackType.Pure, null, null, m_Buff);
                }
            }
        }

        /// 操作Buff
        protected override void _onOperateBuff()
        {
            Reset();
        }

        private void Reset()
        {
        }

        protected override void _onInvalid()
        {
            Reset();
        }

        protected override void _onDestroy()
        {
            actor.UnregisterActionListener(this);
            base._onDestroy();
        }
    }
}
