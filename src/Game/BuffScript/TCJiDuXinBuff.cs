/*
 * Links two monsters, whose config ids come from the buff parameter, so that when the player hits
 * the partner the buffed monster may strike. Initialize works out which id belongs to the partner,
 * looks the partner up and listens to its UnderAttack actions. OnCombatAction then compares the
 * two max HP values and picks whom to attack. The operate and invalidate hooks change no stats,
 * and _onDestroy removes the listener.
 */
using UnityEngine;

namespace Game.BuffScript
{
    #region 挤毒心buff
    /////挤毒心--存在敌怪X和Y，其中一个被玩家攻击时，另一个根据两者最大血量的差距进行反击
    //- 1..最大血量差距<15%的情况下，反击玩家
    //- 2..最大血量差距>=30%的情况下，反击攻击者
    public class TCJiDuXinBuff : TCBuffScript, TCCombat.ICombatAction
    {
        /// <summary>
        /// Both ids are read from a '|'-separated parameter such as "101|102". The first two fields
        /// are required, and int.Parse throws on a missing or non-numeric field.
        /// </summary>
        private int m_Id1;
        private int m_Id2;
        private int m_TargetId;
        private TCMonster m_TargetMonster;

        public TCJiDuXinBuff(TCBuffInstance buff)
            : base(buff)
        {
            string[] arr = config.param.Split('|');
            m_Id1 = int.Parse(arr[0]);
            m_Id2 = int.Parse(arr[1]);
        }

        TCMonster monster
        {
            get
            {
                return (actor as TCCombatMonster).monster;
            }
        }

        //初始化
        public override void Initialize()
        {
            base.Initialize();
            // The id that is not the buffed monster's own becomes the partner. A monster that
            // matches neither id gets m_Id1.
            if ((actor as TCCombatMonster).monster.config.id == m_Id1) 
            {
                m_TargetId = m_Id2;
            }
            else
            {
                m_TargetId = m_Id1;
            }
            // The partner must already exist when Initialize runs, because the lookup result is
            // used straight away.
            m_TargetMonster = Singleton<TCActorManager>.Instance.GetActorByConfigId(m_TargetId) as TCMonster;
            m_TargetMonster.combat.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);
        }
        
        /// <summary>
        /// Registered on the partner, so the actor parameter is the partner that was hit and
        /// target is its attacker; the parameter shadows this.actor, the buffed monster itself.
        /// </summary>
        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            if (action == TCCombat.CombatAction.UnderAttack)
            {
                // Only hits by the player are handled.
                if (target == Singleton<TCPlayerManager>.Instance.player.combat)
                {
                    float dis;
                    if (m_TargetMonster.combat.hpMax > this.actor.hpMax)
                    {
                        // The gap is a fraction of the smaller max HP; for example, 130 against
                        // 100 gives 30 / 100 = 0.3.
                        dis = (m_TargetMonster.combat.hpMax - this.actor.hpMax) / this.actor.hpMax;
                    }
                    else
                    {
                        // When the partner's hpMax is not larger, the gap is measured against the
                        // partner's hpMax.
                        dis = (this.actor.hpMax - m_TargetMonster.combat.hpMax) / m_TargetMonster.combat.hpMax;
                    }
                    // Below 0.15 the buffed monster attacks the player. From 0.3 upward it attacks
                    // the combat passed as the actor parameter. Between 0.15 and 0.3 nothing
                    // happens.
                    if (dis < 0.15f)
                    {
                        // Here target equals the player's combat, so this is the player's alive
                        // check.
                        if (target.alive)
                        {
                            monster.Attack(Singleton<TCPlayerManager>.Instance.player.combat,false);
                        }
                    }
                    else if (dis >= 0.3f)
                    {
                        if (actor.alive)
                        {
                            monster.Attack(actor,false);
                        }
                    }

                }

            }

        }

        protected override void _onOperateBuff()
        {
            Reset();
        }

        private void Reset()
        {
            
        }

        protected override void _onInvalid()
        {
            Reset();
        }

        protected override void _onDestroy()
        {            
            // Removes the listener that Initialize added on the partner.
            m_TargetMonster.combat.UnregisterActionListener(this);
            base._onDestroy();
        }
    }
    #endregion
}
