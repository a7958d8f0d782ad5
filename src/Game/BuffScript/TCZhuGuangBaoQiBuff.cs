/*
 * Grants 50% of the actor's base stats as a buff while keeping current hp and stamina at the same
 * fraction of their maximums. For a player, it reapplies whenever the player's base atk, def,
 * hpMax, staMax or regen change. Whenever the actor attacks, every other living unlocked monster
 * also attacks it. If a non-boss monster carries the buff, it drops item 0x41f on its cell when it
 * dies. Reset and _onOperateBuff work as a pair: each apply first removes the amounts stored by
 * the previous one.
 */
namespace Game.BuffScript
{
    using UnityEngine;

    public class TCZhuGuangBaoQiBuff : TCBuffScript, TCCombat.ICombatAction, TCCombat.ICombatAttrUpdate
    {
        /// <summary>
        /// m_Atk, m_Def, m_HpMax, m_Regen and m_StaMax hold the int amounts last added to
        /// buffProperties, so Reset can take back the same values.
        /// </summary>
        protected int m_Atk;
        protected int m_Def;
        protected int m_HpMax;
        /// <summary>
        /// Cache of the player's base stats at the last reapply; OnAttrUpdate compares against it
        /// to skip updates that change nothing.
        /// </summary>
        private TCCombatProperty m_OldProperties = new TCCombatProperty();
        /// <summary>
        /// Captured in Initialize and later used as the drop location when the monster dies.
        /// </summary>
        private TCCell m_MonsterCell;
        protected int m_Regen;
        protected int m_StaMax;
        /// <summary>
        /// Bonus fraction of the base stats; 0.5 gives +50%.
        /// </summary>
        private float m_Value;

        public TCZhuGuangBaoQiBuff(TCBuffInstance buff) : base(buff)
        {
            this.m_Value = 0.5f;
        }

        protected override void _onDestroy()
        {
            base.actor.UnregisterActionListener(this);
            base.actor.UnregisterAttrListener(this);
            base._onDestroy();
        }

        protected override void _onInvalid()
        {
            this.Reset();
        }

        protected override void _onOperateBuff()
        {
            this.Reset();
            // Ratios are taken after Reset, when the earlier bonus is gone. Example: 60/100 hp
            // gives 0.6; if hpMax then becomes 150, hp is set to 90.
            float num = base.actor.hp / base.actor.hpMax;
            float num2 = base.actor.sta / base.actor.staMax;
            // Built from baseProperties, so the bonus never scales off other buffs. A base hpMax
            // of 100 gives 50.
            this.m_HpMax = (int) (base.actor.baseProperties.hpMax * this.m_Value);
            this.m_StaMax = (int) (base.actor.baseProperties.staMax * this.m_Value);
            this.m_Atk = (int) (base.actor.baseProperties.atk * this.m_Value);
            this.m_Def = (int) (base.actor.baseProperties.def * this.m_Value);
            this.m_Regen = (int) (base.actor.baseProperties.regen * this.m_Value);
            base.actor.buffProperties.hpMax += this.m_HpMax;
            base.actor.buffProperties.staMax += this.m_StaMax;
            base.actor.buffProperties.atk += this.m_Atk;
            base.actor.buffProperties.def += this.m_Def;
            base.actor.buffProperties.regen += this.m_Regen;
            base.actor.SetHp(base.actor.hpMax * num, false);
            base.actor.SetSta(base.actor.staMax * num2, false);
        }

        public override void Initialize()
        {
            base.Initialize();
            base.actor.RegisterActionListener(TCCombat.CombatAction.Attack, this);
            // Only players listen for stat changes, and only monsters listen for their own death,
            // which is why the Die branch can use monsterCombat.
            if (base.actor is TCCombatPlayer)
            {
                base.actor.RegisterAttrListener(TCCombat.CombatAttrType.Attr, this);
            }
            else
            {
                this.m_MonsterCell = this.monsterCombat.monster.cell;
                base.actor.RegisterActionListener(TCCombat.CombatAction.Die, this);
            }
        }

        public void OnAttrUpdate(TCCombat.CombatAttrType type, TCCombat combat)
        {
            if (type == TCCombat.CombatAttrType.Attr)
            {
                TCCombatProperty baseProperties = Singleton<TCPlayerManager>.Instance.player.combat.baseProperties;
                // Reapplies only when at least one of the five cached stats differs from the
                // player's current base stats.
                if ((((baseProperties.atk != this.m_OldProperties.atk) || (baseProperties.def != this.m_OldProperties.def)) || ((baseProperties.hpMax != this.m_OldProperties.hpMax) || (baseProperties.staMax != this.m_OldProperties.staMax))) || (baseProperties.regen != this.m_OldProperties.regen))
                {
                    this.m_OldProperties.atk = baseProperties.atk;
                    this.m_OldProperties.def = baseProperties.def;
                    this.m_OldProperties.hpMax = baseProperties.hpMax;
                    this.m_OldProperties.staMax = baseProperties.staMax;
                    this.m_OldProperties.regen = baseProperties.regen;
                    base.OperateBuff();
                }
            }
        }

        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            if (action == TCCombat.CombatAction.Attack)
            {
                // Every living unlocked monster except the buff's own actor attacks the actor in
                // turn; the loop stops as soon as the actor dies.
                foreach (int num in Singleton<TCActorManager>.Instance.unlockActorList.Keys)
                {
                    TCMonster monster = Singleton<TCActorManager>.Instance.unlockActorList[num] as TCMonster;
                    if ((monster != null) && monster.combat.alive)
                    {
                        if (base.actor == monster.combat)
                        {
                            continue;
                        }
                        monster.Attack(base.actor, false);
                        if (!base.actor.alive)
                        {
                            break;
                        }
                    }
                }
            }
            else if ((action == TCCombat.CombatAction.Die) && (this.monsterCombat.monster.config.monsterType != TCMonsterConfig.MonsterType.Boss))
            {
                // Only non-boss monsters drop the item, and it is placed on the cell captured at
                // Initialize.
                TCItemInstance instance = Singleton<TCItemManager>.Instance.CreateItemInstance(0x41f);
                Singleton<TCItemQueue>.Instance.AddItemInstanceToMap(instance, this.m_MonsterCell, true);
            }
        }

        private void Reset()
        {
            // Keeps hp and stamina at the same fraction while the maximums shrink back, in the
            // same way _onOperateBuff does while they grow.
            float num = base.actor.hp / base.actor.hpMax;
            float num2 = base.actor.sta / base.actor.staMax;
            base.actor.buffProperties.hpMax -= this.m_HpMax;
            base.actor.buffProperties.staMax -= this.m_StaMax;
            base.actor.buffProperties.atk -= this.m_Atk;
            base.actor.buffProperties.def -= this.m_Def;
            base.actor.buffProperties.regen -= this.m_Regen;
            base.actor.SetHp(base.actor.hpMax * num, false);
            base.actor.SetSta(base.actor.staMax * num2, false);
            this.m_HpMax = 0;
            this.m_StaMax = 0;
            this.m_Atk = 0;
            this.m_Def = 0;
            this.m_Regen = 0;
        }

        private TCCombatMonster monsterCombat
        {
            get
            {
                // Returns null for players; only the monster branches use this.
                if (!(base.actor is TCCombatMonster))
                {
                    return null;
                }
                return (base.actor as TCCombatMonster);
            }
        }
    }
}
