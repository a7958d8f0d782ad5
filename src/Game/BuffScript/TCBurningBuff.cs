/*
 * Deals pure damage to the holder each time it is attacked, either a fixed amount or a percentage
 * of its max HP. Initialize subscribes to UnderAttack. For an unlocked monster with a cell, it
 * also plays the burning effect and sound. It skips base.Initialize, so no damage is dealt when
 * the buff is applied. Each later hit goes through TriggerBuff, which deals the damage and replays
 * the configured effect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.BuffScript
{
    /// <summary>
    /// 灼烧buff:参数 = XXX %
    /// 根据XXX /100%
    /// 被攻击一次后，角色或怪物扣除XXX生命值，          
    /// 效果：角色或怪物 被攻击 伤害 1 + 角色或怪物 生命值    Hp上限 值
    /// </summary>
    public class TCBurningBuff : TCBuffScript, TCCombat.ICombatAction
    {
        private bool bPercent;  //参数是否是百分比 

        protected int m_Param;

        protected float m_HurtValue;



        public TCBurningBuff(TCBuffInstance buff)
            : base(buff)
        {
            if (config.param.IndexOf('%') < 0)
            {
                bPercent = false;
                // A parameter that is not an integer, once any '%' is removed, makes int.Parse
                // throw.
                m_Param = int.Parse(config.param);
            }
            else
            {
                string strValue = config.param.Replace("%", string.Empty);
                m_Param = int.Parse(strValue);
                bPercent = true;
            }
        }

        public override void Initialize()
        {
            actor.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);
            if (actor is TCCombatMonster)
            {
                TCCell cell = (actor as TCCombatMonster).monster.cell;
                if (cell != null && cell.status == TCActor.ActorStatus.Unlock)
                {
                    cell.otherEffectPlayer.PlayEffect(TCClickEffectManager.ClickType.Burning, cell.size);
                    cell.audioSource.Play(Singleton<TCAudioManager>.Instance.GetOtherAudio("burning"));
                }
            }
        }

        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            // Here actor is the callback's parameter, not the holder the buff belongs to.
            if(action == TCCombat.CombatAction.UnderAttack && actor.alive)
            {
                TriggerBuff();
            }
        }

        protected override void _onOperateBuff()
        {
            
            if(actor.alive)
            {
                if (bPercent)
                {
                    // Example: hpMax 230 at 10% gives 23 damage.
                    m_HurtValue = actor.properties.hpMax * m_Param * 0.01f;
                    m_HurtValue = Mathf.RoundToInt(m_HurtValue);
                }
                else
                {
                    m_HurtValue = m_Param;
                }
                // The buff instance is passed as the damage source.
                actor.Hurt(m_HurtValue, TCCommon.AttackType.Pure, null, null, m_Buff);
                m_HurtValue = 0;
            }
            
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
}
