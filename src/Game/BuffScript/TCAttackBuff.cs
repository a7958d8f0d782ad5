using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.BuffScript
{
    /// <summary>
    /// 攻击 Buff :根据 param = XXX [%]
    /// 增加角色 攻击力       buffAttack        1 + ﻿XXX /[100]%
    /// </summary>
    public class TCAttackBuff : TCBuffScript, TCCombat.ICombatAttrUpdate
    {

        //是否是百分比提升
        protected bool isPercent;

        protected int m_Value;
        
        protected bool initalze;

        protected int m_ExternValue;

        public TCAttackBuff(TCBuffInstance buff) : base(buff)
        {
            if (config.param.IndexOf('%') < 0)
            {
                isPercent = false;
                m_Value = int.Parse(config.param);
            }
            else
            {
                string strValue = config.param.Replace("%", string.Empty);
                m_Value = int.Parse(strValue);
                isPercent = true;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            actor.RegisterAttrListener(TCCombat.CombatAttrType.Attr, this); 
        }



        public void OnAttrUpdate(TCCombat.CombatAttrType type, TCCombat combat)
        {
            if(!initalze)
            {
                TriggerBuff();
                initalze = true;
            }
            else
            {
                OperateBuff();
            }
            
        }


        protected float m_precentValue
        {
            get
            {
                return m_Value * 0.01f;
            }
        }

        protected override void _onOperateBuff()
        {
            ResetBuff();
            if (! isPercent)
            {
                m_ExternValue = m_Value;
                actor.buffProperties.atk += m_ExternValue;
            }
            else
            {
                m_ExternValue = (int) (actor.baseProperties.atk * m_precentValue); //将可能代入负数
                actor.buffProperties.atk  +=  m_ExternValue;
            }
        }




        void ResetBuff()
        {
            actor.buffProperties.atk -= m_ExternValue;
            m_ExternValue = 0;
        }

        protected override void _onInvalid()
        {
            ResetBuff();
        }

        protected override void _onDestroy()
        {
            actor.UnregisterAttrListener(this);
            base._onDestroy();
        }
    }



}
