/*
 * Doubles the next hit this actor lands on a monster that carries buff id 6. On each Attack by its
 * own actor, it records the target monster and hooks DamageFixed onto that target's damageFixed
 * delegate. DamageFixed runs during the damage calculation and then unhooks itself, so each hook
 * affects one calculation.
 */
namespace Game.BuffScript
{
    using UnityEngine;

    public class TCSpearOfLonginusBuff : TCBuffScript, TCCombat.ICombatAction
    {
        /// <summary>
        /// Overwritten on every attack by this buff's actor; DamageFixed reads it to find the buff
        /// and to unhook.
        /// </summary>
        private TCMonster m_TargetMonster;

        public TCSpearOfLonginusBuff(TCBuffInstance buff) : base(buff)
        {
        }

        private void DamageFixed(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage)
        {
            // Passes damage through unchanged unless enemy is set and the target has buff id 6;
            // for example, 30 becomes 60.
            damage = value;
            if (enemy != null)
            {
                TCBuffInstance monsterBuff = Singleton<TCBuffQueue>.Instance.GetMonsterBuff(this.m_TargetMonster.combat, 6);
                if (monsterBuff != null)
                {
                    damage = value * 2f;
                }
            }
            // Unhooks after a single use, so the next attack must hook again.
            this.m_TargetMonster.combat.damageFixed -= new TCCombat.DamageFixedDelegate(this.DamageFixed);
        }

        protected override void _onDestroy()
        {
            base.actor.UnregisterActionListener(this);
            base._onDestroy();
        }

        protected override void _onInvalid()
        {
        }

        protected override void _onOperateBuff()
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            base.actor.RegisterActionListener(TCCombat.CombatAction.Attack, this);
        }

        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            // Ignores attacks made by other combatants that report to this listener.
            if ((action == TCCombat.CombatAction.Attack) && (actor == base.actor))
            {
                // Assumes the target is a TCCombatMonster; for any other target the cast yields
                // null and reading monster throws.
                this.m_TargetMonster = (target as TCCombatMonster).monster;
                target.damageFixed += new TCCombat.DamageFixedDelegate(this.DamageFixed);
            }
        }
    }
}
