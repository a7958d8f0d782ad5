/*
 * Adds attack and regeneration bonuses to the holder, each given in the param as either a flat
 * amount or a percentage of the holder's base value. When the holder is the player, the buff
 * listens for attribute updates. It recomputes whenever base atk or regen differs from the
 * snapshot taken at the last recompute. Each recompute first removes the previous bonus, so
 * repeated recomputes replace rather than add.
 */
using UnityEngine;

/****************** 蛊珠buff脚本 ******************
 * A：
 * B：
 * I：
 * 
 * A----22-------------------
 * B----
 * B----
 */

namespace Game.BuffScript
{
    /// <summary>
    /// 蛊珠buff
    /// </summary>
    public class TCGuZheBuff : TCBuffScript, TCCombat.ICombatAttrUpdate
    {
        protected float m_AtkValue;
        protected float m_RegValue;
        protected int m_ExternAtk;
        protected int m_ExternReg;

        protected bool m_bAtkPercent = false;
        protected bool m_bRegPercent = false;

        /// <summary>
        /// Base atk and regen at the last recompute, compared against live values to detect
        /// changes.
        /// </summary>
        protected TCCombatProperty m_OldProperty = new TCCombatProperty();
        public TCGuZheBuff(TCBuffInstance buff)
            : base(buff)
        {
            // The param is "atk|regen": "10%|5" means 10% of base atk plus a flat 5 regen. A '%'
            // marks a percentage, which is stored as a fraction (10 becomes 0.1). Both parts must
            // be present and numeric.
            string[] param = config.param.Split(new char[] { '|' });
            if (param[0].IndexOf('%') < 0)
            {
                m_bAtkPercent = false;
                m_AtkValue = float.Parse(param[0]);
            }
            else
            {
                string value = param[0].Replace("%", string.Empty);
                m_AtkValue = float.Parse(value) * 0.01f;
                m_bAtkPercent = true;
            }
            if (param[1].IndexOf('%') < 0)
            {
                m_bRegPercent = false;
                m_RegValue = float.Parse(param[1]);
            }
            else
            {
                string value = param[1].Replace("%", string.Empty);
                m_RegValue = float.Parse(value) * 0.01f;
                m_bRegPercent = true;
            }
        }

		public override void Initialize()
		{
			base.Initialize();
			// Only the player's combat gets the listener, and _onDestroy mirrors this check when
			// unregistering.
			if (actor == Singleton<TCPlayerManager>.Instance.player.combat)
			{
				actor.RegisterAttrListener(TCCombat.CombatAttrType.Attr, this);
			}
		}

		public void OnAttrUpdate(TCCombat.CombatAttrType type, TCCombat combat)
		{
			if (type == TCCombat.CombatAttrType.Attr)
			{
				if (m_OldProperty.atk != combat.baseProperties.atk ||
					m_OldProperty.regen != combat.baseProperties.regen)
				{
					OperateBuff();
				}
			}
		}

        protected override void _onOperateBuff()
        {
            ResetBuff();

            m_OldProperty.atk = actor.baseProperties.atk;
            m_OldProperty.regen = actor.baseProperties.regen;

            if (m_bAtkPercent)
			{
				// The cast truncates toward zero; base atk 47 at 10% gives +4.
				m_ExternAtk = (int)(actor.baseProperties.atk * m_AtkValue);
			}
			else
			{
                m_ExternAtk = (int)m_AtkValue;
			}

            if (m_bRegPercent)
            {
                m_ExternReg = (int)(actor.baseProperties.regen * m_RegValue);
            }
            else
            {
                m_ExternReg = (int)m_RegValue;
            }
            actor.buffProperties.atk += m_ExternAtk;
            actor.buffProperties.regen += m_ExternReg;
        }

        private void ResetBuff()
        {
            // Subtracts exactly what was last added, then zeroes it so that repeated resets change
            // nothing.
            actor.buffProperties.atk -= m_ExternAtk;
            actor.buffProperties.regen -= m_ExternReg;
            m_ExternAtk = 0;
            m_ExternReg = 0;
        }
        protected override void _onInvalid()
        {
            ResetBuff();
        }
        protected override void _onDestroy()
		{
			if (actor == Singleton<TCPlayerManager>.Instance.player.combat)
			{
				actor.UnregisterAttrListener(this);
			}
			base._onDestroy();
        }
    }
}
