/*
 * Lowers the holder's defense by a percentage of its base defense given in the param; a param of
 * 15 with base def 40 takes away 6. The buff listens for combat status updates. The first update
 * triggers the buff and later ones re-operate it, each time returning the previous reduction
 * before taking a new one.
 */
using UnityEngine;

/****************** 蛊蛹buff ******************
 * A：人物/怪物
 * B：15％  5％
 * I：
 * 
 * A----18---21-----------------
 * B----value---15/5--------------
 * B----
 */

namespace Game.BuffScript
{
    /// <summary>
    /// 蛊蛹buff
    /// </summary>
    public class TCGuduBuff : TCBuffScript, TCCombat.ICombatAttrUpdate
    {
        private float m_Value;
        private int m_DefendExtern;
		/// <summary>
		/// Separates the first status update, which calls TriggerBuff, from later ones, which call
		/// OperateBuff.
		/// </summary>
		private bool bFirstTime = true;
        public TCGuduBuff(TCBuffInstance buff)
            : base(buff)
        {
            m_Value = float.Parse(config.param);
        }

		public void OnAttrUpdate(TCCombat.CombatAttrType type, TCCombat combat)
		{
			if(bFirstTime)
			{
				TriggerBuff();
				bFirstTime = false;
			}
			else
			{
				OperateBuff();
			}
		}

        public override void Initialize()
        {
            base.Initialize();

            actor.RegisterAttrListener(TCCombat.CombatAttrType.CombatStatus, this);
		}

        protected override void _onOperateBuff()
        {
            Reset();
            m_DefendExtern = (int)(m_Value * 0.01f * actor.baseProperties.def);
            actor.buffProperties.def -= m_DefendExtern;
        }

        private void Reset()
        {
            // Gives back the last reduction; m_DefendExtern keeps its value afterwards.
            actor.buffProperties.def += m_DefendExtern;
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
}
