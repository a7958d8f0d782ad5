/****************** 降左路毛发buff ******************
 * A：神佛墙
 * B：
 * I：
 * 
 * A----20-------------------
 * B----
 */
using UnityEngine;

namespace Game.BuffScript
{
    /// <summary>
    /// Filters damage dealt to the holder through its damageFixed hook. Damage with no enemy passes
    /// through in full. Damage from the player passes only while the player has a BossRedThigh
    /// buff, and damage from any other enemy is zeroed.
    /// </summary>
    public class TCHolyBuff : TCBuffScript
    {
        public TCHolyBuff(TCBuffInstance buff)
            : base(buff)
        {
        }
        public override void Initialize()
        {
            // The hook stays attached until _onInvalid removes it.
            actor.damageFixed += DamageFixed;
        }

        private void DamageFixed(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage)
        {
            if (enemy != null)
            {
                if (enemy == Singleton<TCPlayerManager>.Instance.player.combat)
                {
                    // Without the BossRedThigh buff on the player, the player's attacks deal
                    // nothing to the holder.
                    if (Singleton<TCBuffQueue>.Instance.GetPlayerBuff((int)TCCommon.BuffID.BossRedThigh) == null)
                    {
                        damage = 0;
                    }
                    else
                    {
                        damage = value;
                    }
                }
                else
                {
                    damage = 0;
                }
            }
            else
            {
                damage = value;
            }
        }

        protected override void _onOperateBuff()
        {
        }
        protected override void _onInvalid()
        {
            actor.damageFixed -= DamageFixed;
        }
        protected override void _onDestroy()
        {
            base._onDestroy();
        }
    }
}
