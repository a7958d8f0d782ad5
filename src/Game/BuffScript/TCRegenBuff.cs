/*
 * Raises the buffed actor's regen by a flat amount, or by a percentage of its base regen. For a
 * player actor, Initialize listens for attribute updates, and PlayerInfoUpdate calls OperateBuff
 * when base regen changes. _onOperateBuff removes the previous amount and adds one computed from
 * the current base value. Non-player actors get no listener here. _onInvalid removes the amount.
 */
using UnityEngine;

namespace Game.BuffScript
{
    #region "自动恢复"物理Buff
    //【回复】（自动恢复增加N%【按照数值计算/状态栏参照】，达成后不会因为其他Buff而增强/减弱,行动继续使用）
    public class TCRegenBuff : TCBuffScript, TCPlayerManager.IPlayerInfoUpdate
    {
        protected int m_OldRegen;
        protected bool isPercent;
        protected int m_Value;
        /// <summary>
        /// The regen amount currently added to buffProperties. It is kept as a float and truncated
        /// to an int at each add or subtract.
        /// </summary>
        protected float m_ExternValue;

        public TCRegenBuff(TCBuffInstance buff)
            : base(buff)
        {
            if (config.param.IndexOf('%') < 0)
            {
                isPercent = false;
                m_Value = int.Parse(config.param);
            }
            else
            {
                string param = config.param.Replace("%", string.Empty);
                m_Value = int.Parse(param);
                isPercent = true;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            if (actor is TCCombatPlayer)
            {
                Singleton<TCPlayerManager>.Instance.RegisterListener(this, TCPlayerManager.UpdateInfo.Attribute);
            }            
        }

        public void PlayerInfoUpdate(TCPlayer player, TCPlayerManager.UpdateInfo info)
        {
            // Compares the buffed actor's own base regen, not a value from the player argument.
            if (actor.baseProperties.regen != m_OldRegen)
            {
                m_OldRegen = actor.baseProperties.regen;
                OperateBuff();
            }
        }

        /// <summary>
        /// The percentage as a fraction; for example, 30 gives 0.3.
        /// </summary>
        protected float m_precentValue
        {
            get { return m_Value * 0.01f; }
        }

        protected override void _onOperateBuff()
        {
            Reset();

            actor.buffProperties.regen -= (int)m_ExternValue;
            if (isPercent)
            {
                // Example: base regen 25 at 30% gives 7.5, of which 7 is added, and a later Reset
                // subtracts 7 again.
                m_ExternValue = actor.baseProperties.regen * m_precentValue;   
            }
            else
            {
                // The flat case uses the value as given, regardless of base regen.
                m_ExternValue = m_Value;
            }              
            actor.buffProperties.regen += (int)m_ExternValue;
        }

        private void Reset()
        {
            actor.buffProperties.regen -= (int)m_ExternValue;
            m_ExternValue = 0;
        }

        protected override void _onInvalid()
        {
            Reset();
        }

        protected override void _onDestroy()
        {
            if (actor is TCCombatPlayer)
            {
                Singleton<TCPlayerManager>.Instance.UnregisterListener(this, TCPlayerManager.UpdateInfo.Attribute);
            }            
            base._onDestroy();
        }
    }
    #endregion
}
