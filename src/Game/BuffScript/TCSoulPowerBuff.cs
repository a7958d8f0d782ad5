/*
 * Tracks how many souls a monster has gathered and turns that count into a bonus value and a
 * larger board icon. AddSoul raises the count and triggers the buff, and ResetSoul zeroes it and
 * reapplies. Reapplying sets externAttr to count × 0.05 and iconScale to 0.7 + count × 0.05. An
 * Unlock action on the monster sets the icon back to base size and leaves the count unchanged.
 */
namespace Game.BuffScript
{
    using UnityEngine;

    public class TCSoulPowerBuff : TCBuffScript, TCActor.IActorAction
    {
        /// <summary>
        /// Number of souls gathered; drives externAttr, iconScale and the description.
        /// </summary>
        protected int m_SoulCount;
        protected float m_ExternAttr;
        protected float m_IconScale;
        private TCMonster m_Monster;

        public TCSoulPowerBuff(TCBuffInstance buff) : base(buff)
        {
        }

        public float externAttr
        {
            get
            {
                return this.m_ExternAttr;
            }
        }

        public float iconScale
        {
            get
            {
                return this.m_IconScale;
            }
        }

        public void AddSoul(object obj)
        {
            this.m_SoulCount++;
            base.TriggerBuff();
        }

        protected override void _onInvalid()
        {
            this.Reset();
        }

        protected override void _onOperateBuff()
        {
            this.Reset();
            // With 4 souls: externAttr is 0.2 and iconScale is 0.9, and the icon is redrawn at
            // that scale.
            this.m_ExternAttr = this.m_SoulCount * 0.05f;
            this.m_IconScale = 0.7f + (this.m_SoulCount * 0.05f);
            this.m_Monster.cell.SetIcon(this.m_Monster.cell.iconSprite, this.m_IconScale);
        }

        protected override void _onDestroy()
        {
            this.m_Monster.UnregisterActionListener(this);
            base._onDestroy();
        }

        public override void Initialize()
        {
            // Requires the actor to be a TCCombatMonster; for any other actor the as cast yields
            // null and reading monster throws.
            this.m_Monster = (base.actor as TCCombatMonster).monster;
            this.m_Monster.RegisterActionListener(TCActor.ActionType.Unlock, this);
            base.Initialize();
        }

        public void OnActorAction(TCActor cell, TCActor.ActionType type)
        {
            if (type == TCActor.ActionType.Unlock)
            {
                // Only the icon returns to base size; m_SoulCount and externAttr keep their values
                // until the next reapply.
                this.m_IconScale = 0.7f;
                this.m_Monster.cell.SetIcon(this.m_Monster.cell.iconSprite, this.m_IconScale);
            }
        }

        public override string ParseDescripe()
        {
            // The second value is the same bonus as externAttr shown as a percentage; 4 souls give
            // "4" and "20%".
            return base.ParseDescripe(new string[] { this.m_SoulCount.ToString(), ((this.m_SoulCount * 5)).ToString() + "%" });
        }

        public void ResetSoul()
        {
            this.m_SoulCount = 0;
            // Reapplies with a count of zero, so externAttr becomes 0 and the icon returns to
            // scale 0.7.
            base.OperateBuff();
        }

        private void Reset()
        {
        }
    }
}
