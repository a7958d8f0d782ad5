/*
 * Extends TCAttrBuff so that each application also adds or removes buff 1443 on a particular boss
 * monster. _onOperateBuff first runs the base attribute logic, then looks the boss up by config id
 * and caches it. For the boss itself it removes that buff; for any other actor it queues a new
 * 1443 instance on the boss.
 */
using UnityEngine;

namespace Game.BuffScript
{
    //宝石增幅
    //非Boss角色触发时，给Boss添加增幅Buff；Boss自身触发时，移除Boss身上的增幅Buff
    public class TCSapphireBuff : TCAttrBuff
    {
        private TCMonster m_Boss;
        
        public TCSapphireBuff(TCBuffInstance buff)
            : base(buff)
        {
           
        }
        protected override void _onOperateBuff()
        {
            base._onOperateBuff();

            // The lookup runs on the first application and is reused afterwards. A null result is
            // retried on the next application.
            if (m_Boss == null)
            {
                m_Boss = Singleton<TCActorManager>.Instance.GetActorByConfigId(103023) as TCMonster;//获取Boss怪
            }

            // The player and actors that are not monsters fall to the else branch and also add the
            // buff to the boss.
            if (actor != Singleton<TCPlayerManager>.Instance.player.combat && actor is TCCombatMonster)
            {
                TCMonster monster = (actor as TCCombatMonster).monster;
                if (monster == m_Boss)
                {
                    Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster, 1443,true);
                }
                else
                {
                    //给Boss对象增加一个新Buff实例
                    TCBuffInstance buffInstance = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1443); 
                    Singleton<TCBuffQueue>.Instance.AddMonsterBuff(m_Boss, buffInstance);
                }
            }
            else
            {
                //给Boss对象增加一个新Buff实例
                TCBuffInstance buffInstance = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1443); 
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(m_Boss, buffInstance);
            }

        }
    }
}
