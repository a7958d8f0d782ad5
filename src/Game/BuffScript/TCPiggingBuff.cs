/*
 * Raises the buffed actor's attack, defence and max HP by a share of its base values, with the
 * share chosen from the player's base regen. PlayerInfoUpdate caches that regen and calls
 * OperateBuff when it changes. _onOperateBuff maps the regen to a Status tier. Only when the tier
 * changes does it remove the old bonus, compute the new one and keep current HP at the same
 * fraction of max. _onInvalid removes the bonus and _onDestroy stops listening.
 */
using UnityEngine;

namespace Game.BuffScript
{
    /*猪猡：
     * 玩家自动恢复>35时，猪猡攻防HP+25%
     玩家自动恢复在20-35之间时，猪猡攻防HP+10%
     玩家自动恢复<20时，猪猡攻防HP不变
    */
    #region "猪猡"Buff 
    public class TCPiggingBuff : TCBuffScript, TCPlayerManager.IPlayerInfoUpdate
    {
        protected enum Status
        {
            None = 0,
            Regen_25,//regen >35
            Regen_10,//regen[20,35]
            Regen_0,//regen<20
        }

        /// <summary>
        /// Starts as None, so the first computed tier always differs from it and gets applied.
        /// </summary>
        protected Status m_Status;
        protected int playerRegen;
        protected int m_ExtandAtk;
        protected int m_ExtandDef;
        protected int m_ExtandHp;

        public TCPiggingBuff(TCBuffInstance buff)
            : base(buff)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            Singleton<TCPlayerManager>.Instance.RegisterListener(this, TCPlayerManager.UpdateInfo.Attribute);
        }

        public void PlayerInfoUpdate(TCPlayer player, TCPlayerManager.UpdateInfo type)
        {
            // Regen of zero or below is ignored, so playerRegen keeps its previous value.
            if (player.combat.baseProperties.regen > 0 && player.combat.baseProperties.regen != playerRegen)
            {
                playerRegen = player.combat.baseProperties.regen;
                OperateBuff();
            }
        }

        protected override void _onOperateBuff()
        {
            Status status = Status.None;

            // Tiers: 36 or more gives 25%, 20 to 35 gives 10%, and below 20 gives nothing; for
            // example, regen 35 falls in the 10% tier.
            if (playerRegen > 35)
            {
                status = Status.Regen_25;
            }
            else if (playerRegen >= 20)
            {
                status = Status.Regen_10;
            }
            else
            {
                status = Status.Regen_0;
            }


            if (status != m_Status)
            {
                // The ratio is read against the full max, including the old bonus, before Reset
                // removes it.
                float hpPercent = actor.hp / actor.properties.hpMax;
                Reset();
                m_Status = status;
                switch (m_Status)
                {
                    case Status.Regen_25:
                        // Example: base atk 90 at 25% gives 22.5, truncated to 22.
                        m_ExtandAtk = (int)(actor.baseProperties.atk * 0.25f);
                        m_ExtandDef = (int)(actor.baseProperties.def * 0.25f);
                        m_ExtandHp = (int)(actor.baseProperties.hpMax * 0.25f);
                        break;
                    case Status.Regen_10:
                        m_ExtandAtk = (int)(actor.baseProperties.atk * 0.1f);
                        m_ExtandDef = (int)(actor.baseProperties.def * 0.1f);
                        m_ExtandHp = (int)(actor.baseProperties.hpMax * 0.1f);
                        break;
                    default:
                        m_ExtandAtk = 0;
                        m_ExtandDef = 0;
                        m_ExtandHp = 0;
                        break;
                }

                actor.buffProperties.atk += m_ExtandAtk;
                actor.buffProperties.def += m_ExtandDef;
                actor.buffProperties.hpMax += m_ExtandHp;

                // HP is set after the new max is in place, so the saved fraction maps onto it.
                float newHp = hpPercent * actor.properties.hpMax;
                actor.SetHp(newHp, false);
            }
        }

        /// <summary>
        /// Subtracts the stored amounts without zeroing them; on the operate path they are
        /// overwritten right after.
        /// </summary>
        private void Reset()
        {
            actor.buffProperties.atk -= m_ExtandAtk;
            actor.buffProperties.def -= m_ExtandDef;
            actor.buffProperties.hpMax -= m_ExtandHp;

        }

        protected override void _onInvalid()
        {
            Reset();
        }

        protected override void _onDestroy()
        {
            Singleton<TCPlayerManager>.Instance.UnregisterListener(this, TCPlayerManager.UpdateInfo.Attribute);
            base._onDestroy();
        }
    }
    #endregion
}
