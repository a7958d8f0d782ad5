/*
 * Keeps one static list of all instances: the constructor adds each instance and _onDestroy
 * removes it. When a holder is hit by the player, every instance whose holder is alive triggers,
 * as long as that holder is the player or an unlocked monster. Each one hurts its own holder by 5%
 * of max HP, shakes a monster's cell and flags the current room to shake. Initialize plays effects
 * and subscribes but skips base.Initialize, so no damage is dealt when the buff is applied.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.BuffScript
{
    public class TCEarthQuakeBuff : TCBuffScript, TCCombat.ICombatAction
    {
        public TCEarthQuakeBuff(TCBuffInstance buff) : base(buff)
        {
            allCombatList.Add(this);
        }

        static List<TCEarthQuakeBuff> allCombatList = new List<TCEarthQuakeBuff>();

        public override void Initialize()
        {
            PlayerEffect();
            actor.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);
        }
        
        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            // target is the attacker: any hit by the player on a holder triggers every live
            // player or unlocked-monster instance, not just this one.
            if(action == TCCombat.CombatAction.UnderAttack && target==Singleton<TCPlayerManager>.Instance.player.combat)
            {
                foreach(var combat in allCombatList)
                {
                    if(combat.actor.alive)
                    {
                        if(combat.actor == Singleton<TCPlayerManager>.Instance.player.combat)
                        {
                            combat.TriggerBuff();
                        }
                        else if(combat.actor is TCCombatMonster && (combat.actor as TCCombatMonster).monster.status==TCActor.ActorStatus.Unlock)
                        {
                            combat.TriggerBuff();
                        }
                    }
                }
            }
        }

        protected override void _onOperateBuff()
        {
            if (actor.alive)
            {
                if(actor is TCCombatMonster)
                {
                    //trigger shake
                    (actor as TCCombatMonster).monster.monsterCell.UnderAttack();
                }
                // Example: a holder with hpMax 200 takes 10 pure damage, with this buff as the
                // source.
                actor.Hurt(0.05f * actor.hpMax, TCCommon.AttackType.Pure, null, null, m_Buff);
                TCRoom curRoom = Singleton<TCChapterManager>.Instance.curChapter.curLevel.curRoom;
                // Reads the room through the chapter manager, so a current chapter, level and room
                // must exist.
                curRoom.bShake = true;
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


}
