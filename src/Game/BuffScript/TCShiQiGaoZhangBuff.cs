/*
 * Ties a TCAttrBuff to another monster found by config id. The bonus is applied when that target
 * is or becomes unlocked, and this buff is removed from its own monster when the target finishes.
 * The constructor reads the id, and Initialize looks up the target, then either triggers at once
 * or listens for Unlock, and always listens for Finish. _onDestroy stops listening.
 */
using UnityEngine;

namespace Game.BuffScript
{    
    public class TCShiQiGaoZhangBuff : TCAttrBuff, TCPlayerManager.IPlayerInfoUpdate, TCActor.IActorAction
    {
        protected int m_TargetActorId;
        protected TCMonster m_TargetActor;

        public TCShiQiGaoZhangBuff(TCBuffInstance buff)
            : base(buff)
        {
            //收集目标
            string[] strParams = config.param.Split('|');
            // The parameter is '|'-separated key:value pairs, and only the TargetId key is read;
            // for example, "TargetId:3005|Other:1" sets the id to 3005. Without that key the id
            // stays 0.
            foreach (var strParam in strParams)
            {
                if (strParam.Split(':')[0] == "TargetId")
                {
                    m_TargetActorId = int.Parse(strParam.Split(':')[1]);
                }
            } 
        }

        public override void Initialize()
        {
            m_TargetActor = Singleton<TCActorManager>.Instance.GetActorByConfigId(m_TargetActorId) as TCMonster;

            // A target whose status is not Unlock, Lock or Unvisable neither triggers the buff nor
            // waits for Unlock.
            if (m_TargetActor.status == TCActor.ActorStatus.Unlock)
            {
                TriggerBuff();
            }
            else if (m_TargetActor.status == TCActor.ActorStatus.Lock || m_TargetActor.status == TCActor.ActorStatus.Unvisable)
            {
                m_TargetActor.RegisterActionListener(TCActor.ActionType.Unlock, this);
            }

            m_TargetActor.RegisterActionListener(TCActor.ActionType.Finish, this);
        }

        public void OnActorAction(TCActor cell, TCActor.ActionType type)
        {
            if (type == TCActor.ActionType.Unlock)
            {
                TriggerBuff();
            }
            else if (type == TCActor.ActionType.Finish)
            {
                // The buffed actor is cast to a monster here, so this path expects a monster as
                // the carrier. Passing m_Buff takes this very instance off that monster.
                Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff((actor as TCCombatMonster).monster, m_Buff, true);
            }
        }

        protected override void _onOperateBuff()
        {
            base._onOperateBuff();
        }

        protected override void _onInvalid()
        {
            base._onInvalid();
        }

        protected override void _onDestroy()
        {
            m_TargetActor.UnregisterActionListener(this);
            base._onDestroy();
        }           
    }
}
