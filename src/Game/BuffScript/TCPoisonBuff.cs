/*
 * Damages the buffed actor each time it attacks, by a fixed amount, or by a percentage of max HP
 * when the parameter ends in '%'. Initialize registers for Attack actions when the value is
 * nonzero and, for an unlocked monster, plays a poison effect on its cell. Each attack by a live
 * actor calls TriggerBuff, and _onOperateBuff deals Pure damage tagged with this buff. _onDestroy
 * removes the listener.
 */
using UnityEngine;

namespace Game.BuffScript
{
    #region "中毒"Buff
    //中毒】每次攻击时受到伤害（配置为百分比时按最大血量计算）
    public class TCPoisonBuff : TCBuffScript, TCCombat.ICombatAction
    {
        private bool bPercent;
        protected int m_Value;
        protected float m_ExternValue;

        public TCPoisonBuff(TCBuffInstance buff)
            : base(buff)
        {
            // A parameter of "5" means 5 damage per attack; "5%" strips the sign and sets the
            // percent flag.
            if (config.param.IndexOf('%') < 0)
            {
                bPercent = false;
                m_Value = int.Parse(config.param);
            }
            else
            {
                string param = config.param.Replace("%", string.Empty);
                m_Value = int.Parse(param);
                bPercent = true;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            if (m_Value != 0)
            {
                actor.RegisterActionListener(TCCombat.CombatAction.Attack, this);
            }

            // The effect plays only for monsters whose cell exists and is unlocked.
            if (actor is TCCombatMonster)
            {
                TCCell cell = (actor as TCCombatMonster).monster.cell;
                if (cell != null && cell.status == TCActor.ActorStatus.Unlock)
                {
                    cell.otherEffectPlayer.PlayEffect(TCClickEffectManager.ClickType.Poison, cell.size);
                }
            }
                        
        }
        
        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            if (action == TCCombat.CombatAction.Attack)
            {
                if (actor.alive)
                {
                    TriggerBuff();
                }
            }            
        }

        protected override void _onOperateBuff()
        {
            if (bPercent)
            {
                // Example: max HP 240 at 5% gives 12.0, which rounds to 12.
                m_ExternValue = actor.properties.hpMax * m_Value * 0.01f;
                m_ExternValue = Mathf.RoundToInt(m_ExternValue);
            }
            else
            {
                m_ExternValue = m_Value;
            }
            // The enemy and item are null, and m_Buff is passed as the source of the hit.
            actor.Hurt(m_ExternValue, TCCommon.AttackType.Pure, null, null, this.m_Buff);
            m_ExternValue = 0;
        }

        protected override void _onInvalid()
        {
        }

        protected override void _onDestroy()
        {
            actor.UnregisterActionListener(this);
            base._onDestroy();
        }
    }
    #endregion
}
