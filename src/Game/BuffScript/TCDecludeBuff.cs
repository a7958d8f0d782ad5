/*
 * Changes how a holder that is not the player fights the player. It stops the holder from
 * attacking the player and cuts the player's damage to it to 20%. When anyone else hits the
 * player, the player takes half of that damage and the holder takes the same half as pure damage.
 * Initialize hooks the holder's checkCanAttack and damageFixed and the player's damageFixed.
 * _onInvalid unhooks all three.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.BuffScript
{
    /// <summary>
    /// 排斥类 Debuff：  参数（如果参数说明栏增加或者删减属性类型，则只需要修改此类型对应的部分即可，以下类型给出的公式计算方式皆为默认公式）
    /// 每轮角色对此类怪物伤害额外×20％
    /// 怪物受到伤害额外÷2反弹给角色每轮给目标怪物增加20％受到的伤害增加效果
    /// </summary>
    public class TCDecludeBuff : TCBuffScript
    {
        public TCDecludeBuff(TCBuffInstance buff) : base(buff)
        {

        }

        public override void Initialize()
        {
            // A player holder gets no hooks and no first trigger.
            if(actor != Singleton<TCPlayerManager>.Instance.player.combat)
            {
                base.Initialize();
                actor.checkCanAttack += CheckCanAttackPlayer;
                actor.damageFixed += DamageFixed; 
                Singleton<TCPlayerManager>.Instance.player.combat.damageFixed += PlayerDamageFixed; 
            }
        }

        void DamageFixed(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item ,TCBuffInstance buff, out float damage)
        {
            if(enemy != null && enemy== Singleton<TCPlayerManager>.Instance.player.combat)
            {
                // Example: 50 damage from the player becomes 10.
                damage = value * 0.2f;
            }
            else
            {
                damage = value;
            }
        }

        void PlayerDamageFixed(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item ,TCBuffInstance buff, out float damage)
        {
            // Example: 40 damage from another enemy becomes 20 for the player and 20 pure damage
            // for the holder, which must be a monster. The holder's cell shakes and the buff runs
            // on it.
            if (enemy != null && enemy != actor && actor.alive)
            {
                damage = value * 0.5f;
                TCMonster targetMonster = (actor as TCCombatMonster).monster;
                if (targetMonster.cell != null)
                {
                    targetMonster.monsterCell.UnderAttack();
                }
                actor.Hurt(damage, TCCommon.AttackType.Pure, null, null, null);
                Singleton<TCBuffQueue>.Instance.RunMonsterBuff(targetMonster, m_Buff);
            }
            else
            {
                damage = value;
            }
        }
        
        void CheckCanAttackPlayer(TCCombat target, bool triggerByPlayer, ref bool bResult)
        {
            if (target == Singleton<TCPlayerManager>.Instance.player.combat)
            {
                // Only turns true into false, so a false result set by another hook stays false.
                if (bResult)
                {
                    bResult = false;
                }
            }
        }

        protected override void _onInvalid()
        {
            base._onInvalid();
            actor.checkCanAttack -= CheckCanAttackPlayer;
            actor.damageFixed -= DamageFixed;
            Singleton<TCPlayerManager>.Instance.player.combat.damageFixed -= PlayerDamageFixed;
        }

    }
}
