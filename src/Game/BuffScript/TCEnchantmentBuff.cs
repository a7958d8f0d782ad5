/*
 * For a holder that is not the player, blocks its attacks on the player and cuts the player's
 * damage to it to 20%. It also makes the holder attack along with the player. Initialize hooks
 * checkCanAttack and damageFixed on the holder and subscribes to the player's Attack action.
 * _onInvalid removes all three, and _onDestroy unsubscribes from the player again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.BuffScript
{
    /// <summary>
    /// 附魔类 Debuff：  参数（如果参数说明栏增加或者删减属性类型，则只需要修改此类型对应的部分即可，以下类型给出的公式计算方式皆为默认公式）
    /// 每轮角色对此类怪物伤害额外×20％
    /// 每轮也对角色额外增加1次伤害（无视角色防御力）
    /// </summary>
    public class TCEnchantmentBuff : TCBuffScript, TCCombat.ICombatAction
    {

        public TCEnchantmentBuff(TCBuffInstance buff) : base(buff)
        {

        }

        public override void Initialize()
        {
            if(actor!=Singleton<TCPlayerManager>.Instance.player.combat)
            {
                base.Initialize();
                actor.checkCanAttack += CheckCanAttackPlayer;
                actor.damageFixed += DamageFixed; 
                Singleton<TCPlayerManager>.Instance.player.combat.RegisterActionListener(TCCombat.CombatAction.Attack, this);
            }
        }

        void DamageFixed(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage)
        {
            if(enemy != null && enemy == Singleton<TCPlayerManager>.Instance.player.combat)
            {
                // Example: 30 damage from the player becomes 6.
                damage = value * 0.2f;
            }
            else
            {
                damage = value;
            }
        }

        void CheckCanAttackPlayer(TCCombat target, bool triggerByPlayer, ref bool bResult)
        {
            if(target == Singleton<TCPlayerManager>.Instance.player.combat)
            {
                if(bResult)
                {
                    bResult = false;
                }
            }
        }

        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            // this.actor is the holder, while actor and target come from the callback. When the
            // target passed with the player's Attack is not the holder and both are alive, the
            // holder's monster attacks that target and the buff runs on it. This requires the
            // holder to be a monster.
            if(action == TCCombat.CombatAction.Attack && target != this.actor && target.alive && this.actor.alive)
            {
                TCMonster monster = (this.actor as TCCombatMonster).monster;
                monster.Attack(target, false);
                Singleton<TCBuffQueue>.Instance.RunMonsterBuff(monster, m_Buff);
            }
        }

        protected override void _onInvalid()
        {
            base._onInvalid();
            actor.checkCanAttack -= CheckCanAttackPlayer;
            actor.damageFixed -= DamageFixed;
            Singleton<TCPlayerManager>.Instance.player.combat.UnregisterActionListener(this);
        }

        protected override void _onDestroy()
        {
            base._onDestroy();
            Singleton<TCPlayerManager>.Instance.player.combat.UnregisterActionListener(this);
        }

    }
}
