/*
 * Adds a fixed or percentage defence bonus to buffProperties and keeps the amount in
 * m_ExternvalueDef, so every recompute or invalidation removes it first. The first apply comes
 * from base.Initialize. A player holder with a percentage bonus also listens for attribute
 * updates. It recomputes when the defence differs from the value recorded at the last apply.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.BuffScript
{
    /// <summary>
    /// 防御Buff：参数（如果参数说明栏增加或者删减属性类型，则只需要修改此类型对应的部分即可，以下类型给出的公式计算方式皆为默认公式）
    /// 增加角色防御力         buffDefend
    /// </summary>
    public class TCDeffendBuff : TCBuffScript, TCCombat.ICombatAttrUpdate
    {
        protected bool isPercent;
        protected int m_Value;
        
        protected int m_ExternvalueDef;
        protected int m_ExternValue;

        protected float m_OldDeffend;

        public TCDeffendBuff(TCBuffInstance buff) : base(buff)
        {
            if (config.param.IndexOf('%') < 0)
            {
                isPercent = false;
                // A parameter that is not an integer, once any '%' is removed, makes int.Parse
                // throw.
                m_Value = int.Parse(config.param);
            }
            else
            {
                string strValue = config.param.Replace("%", string.Empty);
                m_Value = int.Parse(strValue);
                isPercent = true;
            }
        }

        protected float m_precentValue
        {
            get
            {
                return m_Value * 0.01f;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Fixed bonuses and holders that are not the player are never recomputed after the
            // first apply.
            if(actor == Singleton<TCPlayerManager>.Instance.player.combat && isPercent)
            {
                actor.RegisterAttrListener(TCCombat.CombatAttrType.Attr, this); 
            }
        }

        public void OnAttrUpdate(TCCombat.CombatAttrType type, TCCombat combat)
        {
            if(type == TCCombat.CombatAttrType.Attr && m_OldDeffend != combat.def)
            {
                OperateBuff();
            }
        }

        protected override void _onOperateBuff()
        {
            Reset();
            // Recorded after Reset and before the new bonus is added.
            m_OldDeffend = actor.def;
            if (isPercent)
            {
                // Truncates toward zero: base def 45 at 10% gives 4.5, which becomes 4.
                m_ExternvalueDef = (int) (actor.baseProperties.def * m_precentValue);
                actor.buffProperties.def  += m_ExternvalueDef;
            }
            else
            {
                m_ExternvalueDef = m_Value;
                actor.buffProperties.def  += m_ExternvalueDef;
            }
        }

        void Reset()
        {
            actor.buffProperties.def -= m_ExternvalueDef;
            m_ExternvalueDef = 0;
        }

        protected override void _onInvalid()
        {
            Reset();
        }

        protected override void _onDestroy()
        {
            // Unregisters even when Initialize did not register.
            actor.UnregisterAttrListener(this);
            base._onDestroy();
        }
    }
}
