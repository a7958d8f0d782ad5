/*
 * Reduces damage that items deal to the buffed actor, either by a flat amount or by a percentage.
 * Initialize hooks DamageFixed into the actor's damageFixed delegate, and _onInvalid unhooks it.
 * The hook changes only hits that carry an item and passes all other damage through.
 */
using UnityEngine;

namespace Game.BuffScript
{
    #region "魔法抵抗"物理Buff
    //魔法抵抗】：减免物品造成的伤害（百分比或数值）。
    public class TCMagicResistanceBuff : TCBuffScript
    {
        private float m_Value;
        protected bool bPercent;

        public TCMagicResistanceBuff(TCBuffInstance buff)
            : base(buff)
        {
            // Parsed as a float, so fractional values such as "12.5" or "12.5%" are accepted.
            if (config.param.IndexOf('%') < 0)
            {
                bPercent = false;
                m_Value = float.Parse(config.param);
            }
            else
            {
                string param = config.param.Replace("%", string.Empty);
                m_Value = float.Parse(param);
                bPercent = true;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            actor.damageFixed += DamageFixed;
        }

        /// <summary>
        /// Example: 40 item damage with parameter "25%" becomes 40 - 40 * 0.01 * 25 = 30. With "15"
        /// it becomes 25. With "50" it would be -10 and is clamped to 0. Damage without an item
        /// comes back unchanged.
        /// </summary>
        private void DamageFixed(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage)
        {
            if (item != null)   //属于物品造成的伤害
            {
                if (bPercent)   //百分比减免
                {
                    damage = value - value * 0.01f * m_Value;
                }
                else //数值减免
                {
                    damage = value - m_Value;
                }
            }
            else
            {
                damage = value;
            }

            if (damage < 0)
            {
                damage = 0;
            }            
        }

        protected override void _onOperateBuff()
        {

        }

        protected override void _onInvalid()
        {            
            actor.damageFixed -= DamageFixed;

        }
    }
    #endregion
}
