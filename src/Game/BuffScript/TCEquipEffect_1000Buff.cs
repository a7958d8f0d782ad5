/*
 * Gives the wearer a chance to block part of each hit it takes. Initialize hooks both the Attack
 * event and the wearer's damageFixed delegate. Each attack records the target and calls
 * OperateBuff, and the _onOperateBuff override then recomputes the block chance from that target's
 * regen. The damage hook rolls against that chance and passes on either the full value or the
 * reduced one. Invalidation detaches the damage hook, and destruction removes the attack listener.
 */
using System;
using UnityEngine;

namespace Game.BuffScript
{
    /// ID：1000
    /// 第一个具体装备道具脚本
    /// 表示：具有20%概率抵挡60%的伤害
    public class TCEquipEffect_1000Buff : TCBuffScript, TCCombat.ICombatAction
    {
        /// <summary>
        /// Base chance of a block and the share of the hit removed when a block happens; with 0.60,
        /// a hit of 100 becomes 40.
        /// </summary>
        protected float m_BaseBlockRatio = 0.20f;
        protected float m_BlockDamage = 0.60f;

        /// <summary>
        /// Effective block chance. It starts at 0 and is recomputed from the last attack target, at
        /// 1% per point of that target's regen; for example, regen 10 gives 0.2 + 0.1 = 0.3.
        /// </summary>
        protected float m_BlockRatio;
        private TCCombat m_TargetMonster;

        public TCEquipEffect_1000Buff(TCBuffInstance buff)
            : base(buff)
        {

        }

        public override void Initialize()
        {
            base.Initialize();
            actor.RegisterActionListener(TCCombat.CombatAction.Attack, this);

            // The hook sits on the wearer's own damageFixed, so it adjusts damage the wearer
            // receives.
            actor.damageFixed += DamageFixedDelegate;

        }

        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            if (action == TCCombat.CombatAction.Attack)
            {
                m_TargetMonster = target;
                OperateBuff();
            }
        }

        // 伤害修正
        private void DamageFixedDelegate(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage)
        {
            if (enemy != null)
            {
                // Random.Range over floats can return either end; any roll at or below
                // m_BlockRatio counts as a block.
                float randomValue = UnityEngine.Random.Range(0.0f, 1.0f);
                if (randomValue <= m_BlockRatio)
                {
                    float no = value * m_BlockDamage;
                    // The clamp keeps the removed amount from exceeding the hit, so the result
                    // cannot go below zero for a positive value.
                    if (no > value)
                    {
                        no = value;
                    }
                    damage = value - no;
                }
                else
                {
                    damage = value;
                }
            }
            else
            {
                damage = value;
            }
        }

        /// 操作Buff
        protected override void _onOperateBuff()
        {
            if (m_TargetMonster != null)
            {
                m_BlockRatio = m_BaseBlockRatio + m_TargetMonster.buffProperties.regen * 0.01f;
            }
        }

        /// Buff无效（伤害修正会停止）
        protected override void _onInvalid()
        {
            // Only the damage hook is detached here; the attack listener stays registered until
            // _onDestroy.
            actor.damageFixed -= DamageFixedDelegate;
        }

        protected override void _onDestroy()
        {
            actor.UnregisterActionListener(this);
            base._onDestroy();
        }
    }
}
