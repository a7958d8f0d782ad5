/*
 * Makes each attack drain health from the attacked combatant. On an Attack event with both sides
 * alive, the script records the target and hooks that target's damageFixed delegate. When the
 * target's damage is next fixed, the hook adds a bonus of 1% of the target's max HP, at least 1,
 * to the damage. It heals the wearer by the same amount and then unhooks itself, so each hook
 * serves a single hit.
 */
using UnityEngine;

namespace Game.BuffScript
{
    /// ID：1002
    /// 第三个具体装备道具脚本
    /// 表示：每次攻击吸取怪物1%的血量
    public class TCEquipEffect_1002Buff : TCBuffScript, TCCombat.ICombatAction
    {
        /// <summary>
        /// Bonus from the latest hooked hit; it is reset to 0 at the start of every hooked call.
        /// </summary>
        protected float m_Value;
        protected TCCombat m_AttackTarget;


        public TCEquipEffect_1002Buff(TCBuffInstance buff)
            : base(buff)
        {

        }

        public override void Initialize()
        {
            base.Initialize();
            actor.RegisterActionListener(TCCombat.CombatAction.Attack, this);
        }

        //  伤害修正
        private void DamageFixedDelegate(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage)
        {
            damage = value;
            m_Value = 0;
            if (enemy != null)
            {
                // For example, hpMax 250 gives 2.5, while hpMax 50 gives 0.5, which is raised to
                // 1.
                m_Value = m_AttackTarget.hpMax * 0.01f;
                if (m_Value < 1)
                {
                    m_Value = 1;
                }
                damage += m_Value;
                //  吸血
                actor.SetHp(actor.hp + m_Value, false);
                // The hook removes itself here, which limits the bonus to one hit per attack
                // event.
                m_AttackTarget.damageFixed -= DamageFixedDelegate;
            }
        }

        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            if (action == TCCombat.CombatAction.Attack)
            {
                if (this.actor.alive && target.alive)
                {
                    m_AttackTarget = target;
                    // The hook goes on the target, not the wearer, because the bonus applies to
                    // damage the target receives.
                    target.damageFixed += DamageFixedDelegate;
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
