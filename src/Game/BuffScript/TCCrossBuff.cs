/*
 * Halves the damage the holder takes from a monster that carries buff 7. It does this by hooking
 * the holder's damageFixed delegate from Initialize until destroy. Apply and invalidate do
 * nothing, so triggering only plays effects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.BuffScript
{
    public class TCCrossBuff : TCBuffScript
    {
        public TCCrossBuff(TCBuffInstance buff)
            : base(buff)
        {
        }

        public override void Initialize()
        {
            actor.damageFixed += DamageFixed;
            base.Initialize();
        }

        void DamageFixed(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item ,TCBuffInstance buff, out float damage)
        {
            // Damage passes through unchanged unless the attacker carries buff 7.
            damage = value;
            if (enemy != null)
            {
                TCBuffInstance targetBuff = Singleton<TCBuffQueue>.Instance.GetMonsterBuff(enemy as TCCombatMonster, 7);
                if(targetBuff!=null)
                {
                    damage = value * 0.5f;
                }
            }
        }

        protected override void _onOperateBuff()
        {
            
        }

        protected override void _onInvalid()
        {
            
        }

        protected override void _onDestroy()
        {
            actor.damageFixed -= DamageFixed;
            base._onDestroy();
        }

    }
}
