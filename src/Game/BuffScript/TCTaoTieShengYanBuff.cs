/*
 * Lets this actor eat a linked minion once that minion drops to 20% health or below. The
 * constructor reads the minion's config id from the buff param, and Initialize watches the
 * minion's health status. The first qualifying update sets isTrigger and triggers the buff.
 * Applying the buff adds 40% of the actor's hpMax, atk, def and regen as buff properties, plays an
 * eat effect, and deals 999999 pure damage to the minion. Reset takes back whatever was last
 * added, so applying the buff again never stacks.
 */
namespace Game.BuffScript
{
    using System;
    using UnityEngine;

    public class TCTaoTieShengYanBuff : TCBuffScript, TCCombat.ICombatAttrUpdate
    {
        private float m_atk;
        private float m_def;
        private float m_hp;
        /// <summary>
        /// Latches once set, so the eat happens at most once per buff instance.
        /// </summary>
        private bool isTrigger;
        private float m_regen;
        private TCMonster m_Target;

        public TCTaoTieShengYanBuff(TCBuffInstance buff) : base(buff)
        {
            // Holds the message for the lookup failure thrown below.
            string str = string.Empty;
            try
            {
                // Only the first '|' field is used; it must parse as an int, or int.Parse throws.
                string[] strArray = base.config.param.Split(new char[] { '|' });
                int num = int.Parse(strArray[0]);
                this.m_Target = Singleton<TCActorManager>.Instance.GetActorByConfigId(num) as TCMonster;
                if (this.m_Target == null)
                {
                    str = "找不到关联的小怪：" + num;
                    throw new Exception(str);
                }
            }
            catch (Exception exception)
            {
                // Rethrows, so the failure reaches whoever constructed the buff.
                throw exception;
            }
        }

        protected override void _onInvalid()
        {
            this.Reset();
        }

        protected override void _onOperateBuff()
        {
            // Removes the previous bonus before a new one is computed, so each apply replaces it
            // rather than adding to it.
            this.Reset();
            if (this.isTrigger)
            {
                TCCombatProperty oldProperty = new TCCombatProperty();
                oldProperty = base.actor.properties;
                // Each bonus is 40% of the current value; an atk of 125 gives 50.
                this.m_hp = base.actor.properties.hpMax * 0.4f;
                this.m_atk = base.actor.properties.atk * 0.4f;
                this.m_def = base.actor.properties.def * 0.4f;
                this.m_regen = base.actor.properties.regen * 0.4f;
                // Each bonus is stored as a float and cast to int the same way when it is added
                // and when it is removed, so the two amounts always match.
                base.actor.buffProperties.hpMax += (int) this.m_hp;
                base.actor.buffProperties.atk += (int) this.m_atk;
                base.actor.buffProperties.def += (int) this.m_def;
                base.actor.buffProperties.regen += (int) this.m_regen;
                base.actor.SetStatus(base.actor.properties, oldProperty);
                TCMonsterEatOther.Create(this.m_Target.cell, (base.actor as TCCombatMonster).monster.cell, TCMonsterEatOther.ScaleModel.MaxToMin, 0.03f, null, null);
                // Deals a fixed 999999 pure damage to the minion with this buff as the source.
                this.m_Target.combat.Hurt(999999f, TCCommon.AttackType.Pure, null, null, this.m_Buff);
            }
        }

        protected override void _onDestroy()
        {
            this.m_Target.combat.UnregisterAttrListener(this);
            base._onDestroy();
        }

        public override void Initialize()
        {
            base.Initialize();
            this.m_Target.combat.RegisterAttrListener(TCCombat.CombatAttrType.HeathStatus, this);
        }

        public void OnAttrUpdate(TCCombat.CombatAttrType type, TCCombat combat)
        {
            // The threshold is 20% of the minion's hpMax; with an hpMax of 500 it fires at 100 hp
            // or less. A dead minion does not trigger it.
            if (!this.isTrigger && ((this.m_Target.combat.hp <= (this.m_Target.combat.hpMax * 0.2f)) && this.m_Target.alive))
            {
                this.isTrigger = true;
                base.TriggerBuff();
            }
        }

        private void Reset()
        {
            TCCombatProperty oldProperty = new TCCombatProperty();
            oldProperty = base.actor.properties;
            // Subtracts exactly what the last apply added; all four amounts are 0 before the first
            // trigger, so this does nothing then.
            base.actor.buffProperties.hpMax -= (int) this.m_hp;
            base.actor.buffProperties.atk -= (int) this.m_atk;
            base.actor.buffProperties.def -= (int) this.m_def;
            base.actor.buffProperties.regen -= (int) this.m_regen;
            // Zeroing the amounts lets a second Reset, whether from invalidation or another apply,
            // take nothing back.
            this.m_hp = this.m_atk = this.m_def = this.m_regen = 0f;
            base.actor.SetStatus(base.actor.properties, oldProperty);
        }
    }
}
