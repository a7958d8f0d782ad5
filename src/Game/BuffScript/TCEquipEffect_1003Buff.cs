/*
 * Gives each attack a 40% chance to crit. On a successful roll, the attacked combatant's
 * damageFixed delegate is hooked for one hit. The hook plays the crit click effect on a monster's
 * cell, scales the damage by the target's defence and unhooks itself. m_CritValue goes back to 1
 * after every use, so defence bonuses never pile up across hits.
 */
using System;
using UnityEngine;

namespace Game.BuffScript
{
    /// ID：1003
    /// 第四个具体装备道具脚本
    /// 表示：有40%概率造成（120%+怪物防御/120）暴击伤害
    public class TCEquipEffect_1003Buff : TCBuffScript, TCCombat.ICombatAction
    {
        protected TCCombat m_AttackTarget;
        /// <summary>
        /// Crit multiplier. It holds 1 between hits and gains def/120 only inside the hook.
        /// </summary>
        protected float m_CritValue = 1;
        protected float m_TargetDefend;
        private TCCombat m_TargetMonster;


        public TCEquipEffect_1003Buff(TCBuffInstance buff)
            : base(buff)
        {

        }

        public override void Initialize()
        {
            base.Initialize();
            actor.RegisterActionListener(TCCombat.CombatAction.Attack, this);
        }

        // 伤害修正
        private void DamageFixedDelegate(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage)
        {
            damage = value;
            if (enemy != null)
            {
                // Only monsters have a cell to show the crit effect on; other targets still take
                // the crit damage, just without the effect.
                if (m_AttackTarget is TCCombatMonster)
                {
                    TCMonster monster = (m_AttackTarget as TCCombatMonster).monster;
                    if (monster.cell != null)
                    {
                        monster.cell.otherEffectPlayer.PlayEffect(TCClickEffectManager.ClickType.Crit);
                    }
                }
                // For example, value 100 and def 60 give a multiplier of 1 + 0.5 = 1.5 and a
                // damage of 100 + 150 = 250.
                m_CritValue += m_TargetMonster.properties.def / 120.0f;
                damage = damage + value * m_CritValue;
                m_AttackTarget.damageFixed -= DamageFixedDelegate;
                m_CritValue = 1;
            }
        }


        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            // This is recorded for every action, before the type check; the hook reads its
            // defence.
            m_TargetMonster = target;
            if (action == TCCombat.CombatAction.Attack)
            {
                if (this.actor.alive && target.alive)
                {
                    float randomValue = UnityEngine.Random.Range(0.0f, 1.0f);
                    // The check is strictly below 0.40, so 40% of the 0–1 range starts a crit.
                    if (randomValue < 0.40f)
                    {
                        m_AttackTarget = target;
                        m_TargetDefend = target.def;
                        target.damageFixed += DamageFixedDelegate;
                    }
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
