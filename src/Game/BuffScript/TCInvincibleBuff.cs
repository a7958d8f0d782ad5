/****************** 无敌buff ******************
 * A：怪物
 * B：
 * I：
 * 
 * A----19-------------------
 * B----
 * B----
 */
using UnityEngine;

namespace Game.BuffScript
{
    /// <summary>
    /// Makes the holder take no damage: while attached, its damageFixed hook sets every incoming
    /// amount to 0.
    /// </summary>
    public class TCInvincibleBuff : TCBuffScript
    {
        public TCInvincibleBuff(TCBuffInstance buff)
            : base(buff)
        { }

        public override void Initialize()
        {
            base.Initialize();
            actor.damageFixed += DamageFixedDelegate;
        }
        public void DamageFixedDelegate(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage)
        {
            damage = 0;
        }

        protected override void _onInvalid()
        {
            // Removing the hook here ends the invulnerability when the buff becomes invalid.
            actor.damageFixed -= DamageFixedDelegate;
        }
        protected override void _onDestroy()
        {
            base._onDestroy();
        }
    }
}
