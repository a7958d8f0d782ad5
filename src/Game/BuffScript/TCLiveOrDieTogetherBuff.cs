/*
 * Revives a partner monster once the buffed actor has taken a set number of rounds since that
 * monster feigned death. The constructor reads the partner's config id and the round count from
 * the parameter and looks the partner up. Initialize listens to the partner's FeignDeath and
 * Reborn actions and to the actor's Round actions. A FeignDeath starts the count, each Round
 * advances it, and on reaching the count the partner's Reborn is called; a Reborn from elsewhere
 * stops the count. _onDestroy removes both listeners.
 */
using UnityEngine;

namespace Game.BuffScript
{
    #region 同生共死物理Buff
    //同生共死》
    //目标怪物假死后，自身行动X次时目标怪物复活
    //配置参数：首先第一个参数是那个怪物的ID，再后边一个参数是行动的次数。
    public class TCLiveOrDieTogetherBuff : TCBuffScript, TCCombat.ICombatAction
    {
        protected TCCell m_targetCell;
        protected int m_Round;
        protected TCMonster m_TargetMonster;
        protected int m_TargetId;
        protected bool m_TriggerBuff;
        protected int m_LiveOrDieCurRound;

        public TCLiveOrDieTogetherBuff(TCBuffInstance buff)
            : base(buff)
        {
            // The parameter is 'partnerId|rounds'; for example, "2001|3" revives monster 2001 on
            // the third round after it feigns death. The partner must exist when the buff is
            // constructed, because its cell is read immediately.
            string[] str = config.param.Split('|');
            m_TargetId = int.Parse(str[0]);
            m_TargetMonster = Singleton<TCActorManager>.Instance.GetActorByConfigId(m_TargetId) as TCMonster; //目标Monster
            m_targetCell = m_TargetMonster.cell;  //目标的位置

            m_Round = int.Parse(str[1]);   //次数
            m_CurRound = 0;
        }

        public override void Initialize()
        {
            base.Initialize();

            m_TargetMonster.combat.RegisterActionListener(TCCombat.CombatAction.FeignDeath, this);
            m_TargetMonster.combat.RegisterActionListener(TCCombat.CombatAction.Reborn, this);
            
            // If the partner is already feigning death when the buff starts, counting begins at
            // once instead of waiting for a FeignDeath action.
            if (m_TargetMonster.feignDeath && !m_TargetMonster.alive)
            {
                m_LiveOrDieCurRound = 0;
                m_TriggerBuff = true;
            }

            actor.RegisterActionListener(TCCombat.CombatAction.Round, this);
        }

        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            if (action == TCCombat.CombatAction.FeignDeath)
            {
                m_LiveOrDieCurRound = 0;
                m_TriggerBuff = true;
            } 
            else if (action == TCCombat.CombatAction.Round)
            {
                if (m_TriggerBuff)
                {
                    m_LiveOrDieCurRound++;
                    // This is an exact-equality check: with m_Round 3, the rounds counted 1, 2, 3
                    // trigger on the third. A round count of 0 or below is never matched by the
                    // increments.
                    if (m_LiveOrDieCurRound == m_Round)
                    {
                        m_TargetMonster.Reborn();
                        m_TargetMonster.combat.RegisterActionListener(TCCombat.CombatAction.FeignDeath, this);
                        m_TriggerBuff = false;
                        m_LiveOrDieCurRound = 0;
                        
                    }
                }
            }
            else if (action == TCCombat.CombatAction.Reborn)
            {
                // A revive from any source also clears the countdown, so a later FeignDeath starts
                // from zero.
                m_LiveOrDieCurRound = 0;
                m_TriggerBuff = false;
            }

           
            
        }        

        protected override void _onOperateBuff()
        {          
            
        }
        

        protected override void _onInvalid()
        {
            // Invalidation stops any pending countdown, but the listeners stay registered until
            // _onDestroy.
            m_TriggerBuff = false;
            m_CurRound = -1;
        }

        protected override void _onDestroy()
        {
            actor.UnregisterActionListener(this);
            if (m_TargetMonster != null)
            {
                m_TargetMonster.combat.UnregisterActionListener(this);
            }            
            base._onDestroy();
        }
    }
    #endregion
}
