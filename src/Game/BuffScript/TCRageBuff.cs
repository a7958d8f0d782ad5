/*
 * Gives the buffed actor attack and regen gains and a defence loss that grow as its HP fraction
 * falls. Initialize listens for HeathStatus attribute updates. OnAttrUpdate maps hp / hpMax to one
 * of three Status bands and calls OperateBuff or TriggerBuff only when the band changes.
 * _onOperateBuff undoes the previous amounts through Reset and applies those of the current band.
 * _onInvalid removes them and _onDestroy stops listening.
 */
namespace Game.BuffScript
{
    #region "怒"物理Buff
    //HP在70%-40%时攻击+30%、防御-20%、自动恢复+30%；HP在40%以下时攻击+50%、防御-30%、自动恢复+50%
    public class TCRageBuff : TCBuffScript, TCCombat.ICombatAttrUpdate
    {
        /// <summary>
        /// Status_0 is above 70% HP, Status_1 is above 40% up to 70%, and Status_2 is 40% or less.
        /// </summary>
        private enum Status
        {
            Status_0,
            Status_1,
            Status_2,
        }

        private Status m_OldStatus;
        protected int m_Atk;
        protected int m_Def;
        protected int m_Reg;
        /// <summary>
        /// Last HP seen, stored truncated to an int. An update is skipped while HP still equals it.
        /// </summary>
        private int m_OldHp;

        

        public TCRageBuff(TCBuffInstance buff)
            : base(buff)
        {

        }

        public override void Initialize()
        {
            m_OldStatus = Status.Status_0;
            actor.RegisterAttrListener(TCCombat.CombatAttrType.HeathStatus, this);
        }

        public void OnAttrUpdate(TCCombat.CombatAttrType type, TCCombat combat)
        {
            if (type == TCCombat.CombatAttrType.HeathStatus)
            {
                // Updates for a dead actor, or with unchanged HP, are ignored, so the current band
                // and bonus stay as they were.
                if (combat.alive && m_OldHp != combat.hp)
                {
                    m_OldHp = (int)combat.hp;
                    // Example: 55 of 100 HP gives 0.55, which is Status_1. 40 of 100 gives exactly
                    // 0.4, which is not above 0.4, so it is Status_2.
                    if ((combat.hp / combat.hpMax) > 0.7)
                    {
                        if (m_OldStatus != Status.Status_0)
                        {
                            m_OldStatus = Status.Status_0;
                            // Going back to Status_0 calls OperateBuff, whose _onOperateBuff
                            // removes the bonus and, with no Status_0 branch, adds nothing.
                            OperateBuff();
                        }
                    }
                    else if ((combat.hp / combat.hpMax) <= 0.7 && (combat.hp / combat.hpMax) > 0.4)
                    {
                        if (m_OldStatus != Status.Status_1)
                        {
                            m_OldStatus = Status.Status_1;
                            TriggerBuff();
                        }
                    }
                    else
                    {
                        if (m_OldStatus != Status.Status_2)
                        {
                            m_OldStatus = Status.Status_2;
                            TriggerBuff();
                        }
                    }
                }
            }
        }

        public override string ParseDescripe()
        {
            // The display texts are the defence loss, then the attack and regen gain, for the
            // current band.
            if (m_OldStatus == Status.Status_0)
            {
                return ParseDescripe(new string[] { "0%", "0%" });
            }
            else if (m_OldStatus == Status.Status_1)
            {
                return ParseDescripe(new string[] { "20%", "30%" });
            }
            else
            {
                return ParseDescripe(new string[] { "30%", "50%" });
            }
        }

        protected override void _onOperateBuff()
        {
            Reset();
            if (m_OldStatus == Status.Status_1)
            {
                // Example: base atk 50 gives +15, and base def 50 at -0.2 gives -10. The cast
                // truncates toward zero, so base def 7 at -0.3 gives -2.1, stored as -2.
                m_Atk = (int)(actor.baseProperties.atk * 0.3f);
                m_Reg = (int)(actor.baseProperties.regen * 0.3f);
                m_Def = (int)(actor.baseProperties.def * -0.2f);
            }
            else if (m_OldStatus == Status.Status_2)
            {
                m_Atk = (int)(actor.baseProperties.atk * 0.5f);
                m_Reg = (int)(actor.baseProperties.regen * 0.5f);
                m_Def = (int)(actor.baseProperties.def * -0.3f);
            }

            actor.buffProperties.atk += m_Atk;
            actor.buffProperties.def += m_Def;
            actor.buffProperties.regen += m_Reg;
        }

        /// <summary>
        /// Subtracting a negative m_Def gives back the defence that the band removed.
        /// </summary>
        private void Reset()
        {
            actor.buffProperties.atk -= m_Atk;
            actor.buffProperties.def -= m_Def;
            actor.buffProperties.regen -= m_Reg;
            m_Atk = 0;
            m_Def = 0;
            m_Reg = 0;
        }

        protected override void _onInvalid()
        {
            Reset();
        }

        protected override void _onDestroy()
        {
            actor.UnregisterAttrListener(this);
            base._onDestroy();
        }
    }
    #endregion
}
