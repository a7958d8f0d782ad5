/*
 * Links every instance through a static list that holds each one from construction until
 * _onDestroy. Each instance listens for UnderAttack on its own actor. When the event's target is
 * the player, every listed instance whose actor is alive and is either the player or an unlocked
 * monster gets TriggerBuff. _onOperateBuff then deals 5 Pure damage to that actor.
 */
using System.Collections.Generic;

namespace Game.BuffScript
{
    #region "怒气风暴"Buff   
    public class TCRageWindBuff : TCBuffScript, TCCombat.ICombatAction
    {
        //mini本内存放有RageWind的玩家和怪物
        private static List<TCRageWindBuff> allCombatList = new List<TCRageWindBuff>(); 

        public TCRageWindBuff(TCBuffInstance buff)
            : base(buff)
        {
            // Added at construction, before Initialize, and removed only in _onDestroy. Because
            // the list is static, all instances share it.
            allCombatList.Add(this);
        }

        public override void Initialize()
        {            
            PlayerEffect();
            actor.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);            
        }


        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            if (action == TCCombat.CombatAction.UnderAttack && target == Singleton<TCPlayerManager>.Instance.player.combat)
            {
                // One hit on any listed actor fans out to every listed actor, including the player
                // if it carries this buff; two buffed monsters and a buffed player would each take
                // 5 damage.
                foreach (TCRageWindBuff buff in allCombatList)
                {
                    if (buff.actor.alive)
                    {
                        if (buff.actor == Singleton<TCPlayerManager>.Instance.player.combat)
                        {
                            buff.TriggerBuff();
                        }
                        else
                        {
                            if (buff.actor is TCCombatMonster && (buff.actor as TCCombatMonster).monster.status == TCActor.ActorStatus.Unlock)
                            {
                                buff.TriggerBuff();
                            }
                        }
                    }                    
                }
            }
        }

        protected override void _onOperateBuff()
        {
            if (actor.alive)
            {
                if (actor is TCCombatMonster)
                {
                    (actor as TCCombatMonster).monster.monsterCell.UnderAttack();
                }
                // Monsters also get their cell's UnderAttack call before the damage. The damage is
                // fixed at 5 and tagged with this buff.
                actor.Hurt(5, TCCommon.AttackType.Pure, null, null, m_Buff);
            }
            
        }

        protected override void _onInvalid()
        {
        }

        protected override void _onDestroy()
        {
            allCombatList.Remove(this);
            actor.UnregisterActionListener(this);
            base._onDestroy();
        }
    }
    #endregion
}
