/*
 * Adds fixed or percentage bonuses to a combat actor's max HP, max stamina, attack, defence and
 * regen. The constructor parses the parameter into a value and a percent flag for each attribute.
 * _onOperateBuff first undoes the previous bonuses through Reset. It then computes new amounts
 * from baseProperties, adds them to buffProperties and rescales current HP and stamina to keep
 * their fraction of the maximum. For a player holder, attribute updates from TCPlayerManager rerun
 * this whenever one of the five base values changes. Invalidation calls Reset, which removes the
 * amounts last added.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.BuffScript
{
    //属性
    //参数1:通过字符串解析，解析出来的结果需要改变的角色属性及值
    //例如“Hp:30%|Sta:20%|Atk:20%|Def:20%|Reg:20%|All:20%”
    //表示最大hp增加30%，最大体力值增加20%，攻击力增加20%，防御力增加20%，体力回复增加20%，
    //若不带百分号则表示固定值，例如“Hp:30|Sta:20|Atk:20|Def:20|Reg:20|All:20”
    //表示最大hp增加30点，最大体力值增加20点，攻击力增加20点，防御力增加20点，体力回复增加20点。

    //备注：属性名称包含
    //a) “Hp”：最大hp
    //b) “Sta”：最大体力值
    //c) “Atk”：攻击力
    //d) “Def”：防御力
    //e) “Reg”：体力回复
    //f) “All”：所有属性
    //g) 分割符号为“|”，分割单个属性信息
    //h) “:”：分割属性类型与数值
    //i) 带“%”：增加属性百分比
    //j) 不带“%”：增加属性固定值

    //效果:有改变角色属性效果
    public class TCAttrBuff : TCBuffScript, TCPlayerManager.IPlayerInfoUpdate 
    {
        /// <summary>
        /// When set, the values for each single attribute are ignored and m_ValueAll drives all
        /// five bonuses.
        /// </summary>
        protected bool m_isAll;  //参数包含All

        protected bool isPercentAll;
        protected int m_ValueAll;      //属性值
        
        protected int m_ValueHpMax;
        protected bool isPercentHpMax;

        protected int m_ValueStaMax;
        protected bool isPercentStaMax;
        
        protected int m_ValueAtk;
        protected bool isPercentAtk;

        protected int m_ValueDef;
        protected bool isPercentDef;
        
        protected int m_ValueReg;
        protected bool isPercentReg;

        /// <summary>
        /// m_HpMax through m_Regen hold the amounts currently added to buffProperties, so Reset can
        /// subtract exactly those.
        /// </summary>
        protected int m_HpMax;
       
        protected int m_StaMax;
        
        protected int m_Atk;
        
        protected int m_Def;
        
        protected int m_Regen;
        
        /// <summary>
        /// Holds the player's base values as last seen by PlayerInfoUpdate, so updates that change
        /// none of the five are skipped.
        /// </summary>
        TCCombatProperty m_OldProperties = new TCCombatProperty();

        public TCAttrBuff(TCBuffInstance buff) : base(buff)
        {
            string[] attriStr = config.param.Split(new char[]{'|'});
            foreach(string str in attriStr)
            {
                bool _isPercent = false;
                // Every entry needs a ':'; without one tempStr[1] throws, and a value that is not
                // an integer makes int.Parse throw. Example: "Atk:20%" gives the value 20 with the
                // percent flag set.
                string[] tempStr = str.Split(new char[] { ':' });
                int tempValue  =  0 ;
                if (tempStr[1].IndexOf('%') < 0)
                {
                    tempValue = int.Parse(tempStr[1]);
                    _isPercent = false;
                }
                else
                {
                    string strValue2 = tempStr[1].Replace("%", string.Empty);
                    tempValue = int.Parse(strValue2);
                    _isPercent = true;
                }
                // Unrecognised names are ignored, and a repeated name keeps its last value.
                if(tempStr[0] == "Hp")
                {
                    isPercentHpMax = _isPercent;
                    m_ValueHpMax  = tempValue;
                }
                else if(tempStr[0] == "Sta")
                {
                    isPercentStaMax = _isPercent;
                    m_ValueStaMax = tempValue;
                }
                else if(tempStr[0] == "Atk")
                {
                    isPercentAtk = _isPercent;
                    m_ValueAtk = tempValue;
                }
                else if(tempStr[0] == "Def")
                {
                    isPercentDef = _isPercent;
                    m_ValueDef = tempValue;
                }
                else if(tempStr[0] == "Reg")
                {
                    isPercentReg = _isPercent;
                    m_ValueReg = tempValue;
                }
                else if(tempStr[0] == "All")
                {
                    m_isAll = true;
                    isPercentAll = _isPercent;
                    m_ValueAll = tempValue;
                    // Parsing stops at All, so entries after it are never read.
                    break;
                }
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Only a player holder listens for attribute updates; any other holder is computed
            // once, through base.Initialize.
            if (actor is TCCombatPlayer)
            {
                Singleton<TCPlayerManager>.Instance.RegisterListener(this, TCPlayerManager.UpdateInfo.Attribute);
            }
        }

        public void PlayerInfoUpdate(TCPlayer player, TCPlayerManager.UpdateInfo type)
        {
            // Compares the updated player's base values with the snapshot and recomputes only when
            // one differs, refreshing the snapshot first.
            TCCombatProperty cp = player.combat.baseProperties;
            if(cp.atk != m_OldProperties.atk || cp.def != m_OldProperties.def || cp.hpMax != m_OldProperties.hpMax || cp.staMax != m_OldProperties.staMax || cp.regen != m_OldProperties.regen)
            {
                m_OldProperties.atk = cp.atk;
                m_OldProperties.def = cp.def;
                m_OldProperties.hpMax = cp.hpMax;
                m_OldProperties.staMax = cp.staMax;
                m_OldProperties.regen = cp.regen;
                OperateBuff();
            }
        }

        protected override void _onOperateBuff()
        {
            Reset();
            if(m_isAll)
            {
                if(isPercentAll)
                {
                    // Percentage bonuses round up: base atk 56 at 20% gives 56*20*0.01 = 11.2,
                    // which becomes 12.
                    m_HpMax = Mathf.CeilToInt(actor.baseProperties.hpMax * m_ValueAll * 0.01f);
                    m_StaMax = Mathf.CeilToInt(actor.baseProperties.staMax * m_ValueAll * 0.01f);
                    m_Atk = Mathf.CeilToInt(actor.baseProperties.atk * m_ValueAll * 0.01f);
                    m_Def = Mathf.CeilToInt(actor.baseProperties.def * m_ValueAll * 0.01f);
                    m_Regen = Mathf.CeilToInt(actor.baseProperties.regen * m_ValueAll * 0.01f);
                }
                else
                {
                    m_HpMax = m_ValueAll;
                    m_StaMax = m_ValueAll;
                    m_Atk = m_ValueAll;
                    m_Def = m_ValueAll;
                    m_Regen = m_ValueAll;
                }
            }
            else
            {
                if(isPercentHpMax)
                {
                    m_HpMax = Mathf.CeilToInt(actor.baseProperties.hpMax * m_ValueHpMax * 0.01f);
                }
                else
                {
                    m_HpMax = m_ValueHpMax;
                }

                if(isPercentStaMax)
                {
                    m_StaMax = Mathf.CeilToInt(actor.baseProperties.staMax * m_ValueStaMax * 0.01f);
                }
                else
                {
                    m_StaMax = m_ValueStaMax;
                }

                if(isPercentAtk)
                {
                    m_Atk = Mathf.CeilToInt(actor.baseProperties.atk * m_ValueAtk * 0.01f);
                }
                else
                {
                    m_Atk = m_ValueAtk;
                }

                if(isPercentDef)
                {
                    m_Def = Mathf.CeilToInt(actor.baseProperties.def * m_ValueDef * 0.01f);
                }
                else
                {
                    m_Def = m_ValueDef;
                }

                if(isPercentReg)
                {
                    m_Regen = Mathf.CeilToInt(actor.baseProperties.regen * m_ValueReg * 0.01f);
                }
                else
                {
                    m_Regen = m_ValueReg;
                }
            }
            // The ratios are taken before any maximum changes, so SetHp and SetSta can restore the
            // same fraction against the new maximums.
            float ratioHp = actor.hp / actor.hpMax;
            float ratioSta = actor.sta / actor.staMax;

            actor.buffProperties.hpMax += m_HpMax;
            actor.SetHp(actor.hpMax * ratioHp, false);
            actor.buffProperties.staMax += m_StaMax;
            actor.SetSta(actor.staMax * ratioSta, false);
            actor.buffProperties.atk += m_Atk;
            actor.buffProperties.def += m_Def;
            actor.buffProperties.regen += m_Regen;
        }

        void Reset()
        {
            // Uses the same ratio handling as _onOperateBuff, applied while the bonuses are
            // removed.
            float ratioHp = actor.hp / actor.hpMax;
            float ratioSta = actor.sta / actor.staMax;

            actor.buffProperties.hpMax -= m_HpMax;
            actor.SetHp(actor.hpMax * ratioHp, false);
            actor.buffProperties.staMax -= m_StaMax;
            actor.SetSta(actor.staMax *  ratioSta, false);
            actor.buffProperties.atk -= m_Atk;
            actor.buffProperties.def -= m_Def;
            actor.buffProperties.regen -= m_Regen;
            
            
            // Zeroing means a second Reset with no recompute in between subtracts nothing.
            m_HpMax = 0;
            m_StaMax = 0;
            m_Atk = 0;
            m_Def = 0;
            m_Regen = 0;
        }

        protected override void _onInvalid()
        {
            Reset();
        }

        protected override void _onDestroy()
        {
            // Unregisters even for holders that are not players, which never registered.
            Singleton<TCPlayerManager>.Instance.UnregisterListener(this, TCPlayerManager.UpdateInfo.Attribute);
            base._onDestroy();
        }
    }
}
