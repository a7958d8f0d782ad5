/*
 * Runs one of two paired bosses, each with its own copy of this AI, linked in Initialize by the
 * partner's config id. Clicks on this boss drive a cycle keyed to the pair's combined HP, which
 * drops in 5% bands: one band spawns two easter eggs for each living boss, and the next band
 * collects them and compares scores. The boss left with fewer points gains buff value by the
 * difference, and that value decides whether it turns on its partner or joins the attack on the
 * player when the partner is hit. Every phase change is written to both AIs so they stay in step.
 * The pair resets when both are back at full HP, and they only truly die once both are down.
 */
using Game.UI;
using Game.BuffScript;

public class TCEnvyBossAI : TCMonsterAI, TCCombat.ICombatAction, TCActor.IActorAction {
    /// <summary>
    /// Cycle phase, always written together with the partner AI's copy, so both bosses see the same
    /// phase.
    /// </summary>
    protected TCEnvyBossAI.Status m_Status;
    /// <summary>
    /// The four item statuses serve the four egg rounds, one per pair of HP bands. Each moves only
    /// forward, Ready to CallItem to PickupItem, until SelfResetStatus sets it back to Ready.
    /// </summary>
    TCEnvyBossAI.ItemStatus m_Item1Status;
    TCEnvyBossAI.ItemStatus m_Item2Status;
    TCEnvyBossAI.ItemStatus m_Item3Status;
    TCEnvyBossAI.ItemStatus m_Item4Status;
    /// <summary>
    /// Set in Initialize, and most members dereference it without a check, so Initialize must run
    /// before any click or combat callback.
    /// </summary>
    TCMonster m_OtherBoss;
    TCEnvyBossAI m_OtherBossAI;
    /// <summary>
    /// Resolved once, on the first egg spawn, and reused for every later round.
    /// </summary>
    TCCell m_Cell1;
    TCCell m_Cell2;
    /// <summary>
    /// Config ids of this boss's two eggs. Spawning, scoring and cleanup all find the eggs by these
    /// ids through the actor manager.
    /// </summary>
    int m_EasterEggId1;
    int m_EasterEggId2;
    /// <summary>
    /// Set when an egg is created and cleared on pickup. Every lookup goes by id, not through these
    /// fields.
    /// </summary>
    TCEasterEgg m_Item1;
    TCEasterEgg m_Item2;
    TCJiHenZhiBuff m_Buff;

    public TCEnvyBossAI(TCMonster monster, string param)
        : base(monster, param)
    {
    }

    /// <summary>
    /// Lazily caches the partner's AI, so only the partner's AI instance is ever written through
    /// it.
    /// </summary>
    TCEnvyBossAI otherBossAI {
        get {
            if (m_OtherBossAI == null) {
                m_OtherBossAI = m_OtherBoss.GetAI<TCEnvyBossAI>();
            }
            return m_OtherBossAI;
        }
    }

    /// <summary>
    /// Pooled HP of both bosses. For example, with 1000 max each, totalHpMax is 2000 and the first
    /// band starts at 1900.
    /// </summary>
    float totalHp {
        get {
            return monster.hp + m_OtherBoss.hp;
        }
    }

    float totalHpMax
    {
        get
        {
            return monster.combat.hpMax + m_OtherBoss.combat.hpMax;
        }
    }

    /// <summary>
    /// Caches the buff script once the monster has buff 1237. Until then it returns null, and
    /// OnCombatAction ignores attacks.
    /// </summary>
    TCJiHenZhiBuff buff {
        get {
            if (m_Buff == null && Singleton<TCBuffQueue>.Instance.GetMonsterBuff(monster, 1237) != null)
                m_Buff = Singleton<TCBuffQueue>.Instance.GetMonsterBuff(monster, 1237).buffScript as TCJiHenZhiBuff;
            return m_Buff;
        }
    }

    public override void Initialize()
    {
        // Config id 102095 pairs with 102096. Any other id pairs with 102095 and takes the other
        // two egg ids.
        if (monster.config.id == 102095) {
            m_OtherBoss = Singleton<TCActorManager>.Instance.GetActorByConfigId(102096) as TCMonster;
            m_EasterEggId1 = 102109;
            m_EasterEggId2 = 102110;
        } else {
            m_OtherBoss = Singleton<TCActorManager>.Instance.GetActorByConfigId(102095) as TCMonster;
            m_EasterEggId1 = 102111;
            m_EasterEggId2 = 102112;
        }
        // Listens for clicks on itself and for hits on the partner. The latter feed
        // OnCombatAction.
        monster.RegisterActionListener(TCActor.ActionType.Click, this);
        m_OtherBoss.combat.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);
        // 假死
        monster.feignDeath = true;
    }

    public override void OnMonsterDie()
    {
        m_OtherBoss.combat.UnregisterActionListener(this);

        // Both bosses are down, so the pair finishes for real.
        if (!m_OtherBoss.alive)
        {
            // Animates item 1058 from its bag icon onto this boss's cell, then removes every unit
            // of it from the bag.
            TCItemInstance item = Singleton<TCItemQueue>.Instance.GetItemInstanceByItemId(1058, TCItemQueue.ItemPosition.Bag);
            if (item != null)
            {
                UIMain main = Singleton<UIManager>.Instance.GetUI<UIMain>();
                UIImageItem imageItem = main.GetImageItemByItem(item);
                UnityEngine.Vector2 position = imageItem.transform.TransformDirection(imageItem.transform.position);
                TCMonsterEatOther.Create(position, monster.cell.rectTransform, imageItem.Item.sprite, new UnityEngine.Vector2(imageItem.width, imageItem.height), TCMonsterEatOther.ScaleModel.MaxToMin, 0.03f);
                Singleton<TCItemQueue>.Instance.DestroyItem(item, item.count, TCItemQueue.ItemPosition.Bag);
            }

            // feignDeath is cleared first on each boss so that ForceDie really kills it.
            m_OtherBoss.feignDeath = false;
            m_OtherBoss.combat.ForceDie(false, true);

            monster.feignDeath = false;
            monster.combat.ForceDie(false, true);
        }
        else
        {
            // The partner lives on, so item 1058 is dropped onto this boss's cell unless the bag
            // already holds one. This boss's eggs are then destroyed.
            TCItemInstance item = Singleton<TCItemQueue>.Instance.GetItemInstanceByItemId(1058, TCItemQueue.ItemPosition.Bag);
            if (item == null) {
                item = Singleton<TCItemManager>.Instance.CreateItemInstance(1058);
                Singleton<TCItemQueue>.Instance.AddItemInstanceToMap(item, monster.cell, true);
            }

            TCEasterEgg easter = Singleton<TCActorManager>.Instance.GetActorByConfigId(m_EasterEggId1) as TCEasterEgg;
            if (easter != null) {
                Singleton<TCActorManager>.Instance.DestroyActor(easter);
            }
            easter = Singleton<TCActorManager>.Instance.GetActorByConfigId(m_EasterEggId2) as TCEasterEgg;
            if (easter != null) {
                Singleton<TCActorManager>.Instance.DestroyActor(easter);
            }
        }
    }

    /// <summary>
    /// Runs when the partner is under attack, as registered in Initialize. It acts only when the
    /// partner targets the player. High envy (over 15) turns this boss on its partner. Low envy
    /// (under 5) makes it join the attack on the player. Between 5 and 15 it does nothing. It also
    /// does nothing while buff is still null.
    /// </summary>
    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        // 通灵说话
        if (action == TCCombat.CombatAction.UnderAttack && target == Singleton<TCPlayerManager>.Instance.player.combat && buff != null){
            // Buff value over 15 makes it attack its partner. Under 5 makes it attack the player.
            // Values 5 to 15 change nothing.
            if (buff.value > 15) {
                monster.Attack(m_OtherBoss.combat, false);
                if (!monster.IsTalking) {
                    monster.OnTalk(3014, true, 8f);
                }
            } else if (buff.value < 5) {
                monster.Attack(target, false);
                if (!monster.IsTalking) {
                    monster.OnTalk(3015, true, 8f);
                }
            }
        }
    }

    protected override void _onExcute()
    {
        // When both bosses are back at full HP outside the default phase, the whole cycle restarts
        // for both.
        if (m_Status != Status.Defult && monster.hp == monster.combat.hpMax && m_OtherBoss.hp == m_OtherBoss.combat.hpMax)
        {
            this.ResetStatus();
        }
    }

    public void OnActorAction(TCActor cell, TCActor.ActionType type)
    {
        // A boss that this click brought down no longer drives the cycle: its buff and eggs are
        // gone.
        if (type == TCActor.ActionType.Click && monster.alive)
        {
            // Dropping to 95% of pooled max starts the cycle on both AIs. A phase is set only if
            // it was still Defult.
            if (totalHp <= totalHpMax * 0.95f && m_Status == Status.Defult)
            {
                m_Status = Status.WaitForCallItem;
                otherBossAI.m_Status = Status.WaitForCallItem;
            }

            // Each band acts only if the step before it ran. With a pooled max of 2000, eggs spawn
            // between 1900 and 1800 and are collected between 1800 and 1700, and so on. A click
            // that jumps over a band leaves the status unmatched for the bands after it.
            if (totalHp <= totalHpMax * 0.95f && totalHp > totalHpMax * 0.9f)
            {
                if (m_Status == Status.WaitForCallItem && m_Item1Status == ItemStatus.Ready) {
                    this.CallEasterEggCell();

                    m_Status = Status.WaitForPickupItem;
                    m_Item1Status = ItemStatus.CallItem;
                    otherBossAI.m_Status = Status.WaitForPickupItem;
                    otherBossAI.m_Item1Status = ItemStatus.CallItem;
                }
            }
            else if (totalHp <= totalHpMax * 0.9f && totalHp > totalHpMax * 0.85f)
            {
                if (m_Status == Status.WaitForPickupItem && m_Item1Status == ItemStatus.CallItem)
                {
                    this.PickupItem();

                    m_Status = Status.WaitForCallItem;
                    m_Item1Status = ItemStatus.PickupItem;
                    otherBossAI.m_Status = Status.WaitForCallItem;
                    otherBossAI.m_Item1Status = ItemStatus.PickupItem;
                }
            }
            else if (totalHp <= totalHpMax * 0.85f && totalHp > totalHpMax * 0.8f)
            {
                if (m_Status == Status.WaitForCallItem && m_Item2Status == ItemStatus.Ready) {
                    this.CallEasterEggCell();

                    m_Status = Status.WaitForPickupItem;
                    m_Item2Status = ItemStatus.CallItem;
                    otherBossAI.m_Status = Status.WaitForPickupItem;
                    otherBossAI.m_Item2Status = ItemStatus.CallItem;
                }
            }
            else if (totalHp <= totalHpMax * 0.8f && totalHp > totalHpMax * 0.75f)
            {
                if (m_Status == Status.WaitForPickupItem && m_Item2Status == ItemStatus.CallItem)
                {
                    this.PickupItem();

                    m_Status = Status.WaitForCallItem;
                    m_Item2Status = ItemStatus.PickupItem;
                    otherBossAI.m_Status = Status.WaitForCallItem;
                    otherBossAI.m_Item2Status = ItemStatus.PickupItem;
                }
            }
            else if (totalHp <= totalHpMax * 0.75f && totalHp > totalHpMax * 0.7f)
            {
                if (m_Status == Status.WaitForCallItem && m_Item3Status == ItemStatus.Ready) {
                    this.CallEasterEggCell();

                    m_Status = Status.WaitForPickupItem;
                    m_Item3Status = ItemStatus.CallItem;
                    otherBossAI.m_Status = Status.WaitForPickupItem;
                    otherBossAI.m_Item3Status = ItemStatus.CallItem;
                }
            }
            else if (totalHp <= totalHpMax * 0.7f && totalHp > totalHpMax * 0.65f)
            {
                if (m_Status == Status.WaitForPickupItem && m_Item3Status == ItemStatus.CallItem)
                {
                    this.PickupItem();

                    m_Status = Status.WaitForCallItem;
                    m_Item3Status = ItemStatus.PickupItem;
                    otherBossAI.m_Status = Status.WaitForCallItem;
                    otherBossAI.m_Item3Status = ItemStatus.PickupItem;
                }
            }
            else if (totalHp <= totalHpMax * 0.65f && totalHp > totalHpMax * 0.6f)
            {
                if (m_Status == Status.WaitForCallItem && m_Item4Status == ItemStatus.Ready) {
                    this.CallEasterEggCell();

                    m_Status = Status.WaitForPickupItem;
                    m_Item4Status = ItemStatus.CallItem;
                    otherBossAI.m_Status = Status.WaitForPickupItem;
                    otherBossAI.m_Item4Status = ItemStatus.CallItem;
                }
            }
            else if (totalHp <= totalHpMax * 0.6f)
            {
                // The last band has no lower bound, so collection for the fourth round can happen
                // at any lower HP.
                if (m_Status == Status.WaitForPickupItem && m_Item4Status == ItemStatus.CallItem) {
                    this.PickupItem();

                    m_Status = Status.WaitForCallItem;
                    m_Item4Status = ItemStatus.PickupItem;
                    otherBossAI.m_Status = Status.WaitForCallItem;
                    otherBossAI.m_Item4Status = ItemStatus.PickupItem;
                }
            }

            // 通灵的魔关放水
            if (monster.alive && !m_OtherBoss.alive && buff.value < 10 && monster.hp < monster.combat.hpMax * 0.7f) {
                // Revives the partner when this boss is alive, the partner is dead, this boss's
                // buff is under 10 and its own HP is under 70% of its max.
                monster.OnTalk(3016, true, 8f);
                m_OtherBoss.Reborn();
            }
        }
    }

    /// <summary>
    /// Resets both AIs, each clearing its own eggs and buff.
    /// </summary>
    void ResetStatus() {
        this.SelfResetStatus();
        this.otherBossAI.SelfResetStatus();
    }

    void SelfResetStatus(){
        m_Status = Status.Defult;
        m_Item1Status = ItemStatus.Ready;
        m_Item2Status = ItemStatus.Ready;
        m_Item3Status = ItemStatus.Ready;
        m_Item4Status = ItemStatus.Ready;
        // Destroys any of this boss's eggs still on the map.
        TCEasterEgg items = Singleton<TCActorManager>.Instance.GetActorByConfigId(m_EasterEggId1) as TCEasterEgg;
        if (items != null) {
            Singleton<TCActorManager>.Instance.DestroyActor(items);
        }
        items = Singleton<TCActorManager>.Instance.GetActorByConfigId(m_EasterEggId2) as TCEasterEgg;
        if (items != null) {
            Singleton<TCActorManager>.Instance.DestroyActor(items);
        }

        // Zeroes the buff by reducing it by its current value.
        if (buff != null)
             buff.ReduceValue(buff.value);
    }

    /// <summary>
    /// Collects both bosses' eggs and gives the difference to the lower scorer. Example: this boss
    /// scores 5 and the partner 2, so the partner's buff gains 3. On a tie nothing changes. With
    /// the partner dead, only this boss's eggs are removed.
    /// </summary>
    void PickupItem() {
        int value = this.SelfPickupItem();
        int otherValue = 0;
        if (otherBossAI.monster.alive) {
            otherValue = otherBossAI.SelfPickupItem();
            if (value > otherValue) {
                otherBossAI.buff.AddValue(value - otherValue);
                otherBossAI.monster.OnTalk(3017, true, 8f);
            } else if (value < otherValue) {
                buff.AddValue(otherValue - value);
                monster.OnTalk(3017, true, 8f);
            }
        }
    }

    /// <summary>
    /// Scores this boss's eggs still present, 3 for the first id and 2 for the second, and removes
    /// each with a move-to-boss animation. Both present gives 5, neither gives 0.
    /// </summary>
    int SelfPickupItem()
    {
        int value = 0;
        TCEasterEgg items1 = Singleton<TCActorManager>.Instance.GetActorByConfigId(m_EasterEggId1) as TCEasterEgg;
        if (items1 != null) {
            TCMonsterEatOther.Create(items1.cell, monster.cell, TCMonsterEatOther.ScaleModel.MaxToMin, 0.03f);
            Singleton<TCActorManager>.Instance.DestroyActor(items1);
            value = 3;
        }
        m_Item1 = null;

        TCEasterEgg items2 = Singleton<TCActorManager>.Instance.GetActorByConfigId(m_EasterEggId2) as TCEasterEgg;
        if (items2 != null) {
            TCMonsterEatOther.Create(items2.cell, monster.cell, TCMonsterEatOther.ScaleModel.MaxToMin, 0.03f);
            Singleton<TCActorManager>.Instance.DestroyActor(items2);
            value += 2;
        }
        m_Item2 = null;
        return value;
    }

    /// <summary>
    /// The partner spawns eggs only while alive, but status is mirrored to it either way.
    /// </summary>
    void CallEasterEggCell() {
        this.CallSelfEasterEggCell();
        if (otherBossAI.monster.alive) {
            otherBossAI.CallSelfEasterEggCell();
        }
    }

    void CallSelfEasterEggCell() {
        // The first call looks up this boss's two level cells, by config id, and turns them into
        // egg cells. The cell that ChangeType returns is the one kept.
        if (m_Cell1 == null || m_Cell2 == null) {
            if (monster.config.id == 102095) {
                m_Cell1 = Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(102099, false);
                m_Cell1 = m_Cell1.ChangeType(TCCell.CellType.EasterEgg);
                m_Cell2 = Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(102100, false);
                m_Cell2 = m_Cell2.ChangeType(TCCell.CellType.EasterEgg);
            }else{
                m_Cell1 = Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(102097, false);
                m_Cell1 = m_Cell1.ChangeType(TCCell.CellType.EasterEgg);
                m_Cell2 = Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(102098, false);
                m_Cell2 = m_Cell2.ChangeType(TCCell.CellType.EasterEgg);
            }
        }

        // An egg is created only if none with its id exists, so a repeated call never doubles it.
        // Whatever the cell held is detached first.
        if (Singleton<TCActorManager>.Instance.GetActorByConfigId(m_EasterEggId1) == null) {
            m_Item1 = Singleton<TCActorManager>.Instance.CreateActor(m_EasterEggId1, TCCell.CellType.EasterEgg) as TCEasterEgg;
            m_Cell1.DetachActor();
            m_Cell1.AttachActor(m_Item1);
            m_Item1.Initialize(true, true);
        }

        if (Singleton<TCActorManager>.Instance.GetActorByConfigId(m_EasterEggId2) == null) {
            m_Item2 = Singleton<TCActorManager>.Instance.CreateActor(m_EasterEggId2, TCCell.CellType.EasterEgg) as TCEasterEgg;
            m_Cell2.DetachActor();
            m_Cell2.AttachActor(m_Item2);
            m_Item2.Initialize(true, true);
        }
    }

    /// <summary>
    /// Progress of one egg round: not yet spawned, spawned, or collected.
    /// </summary>
    protected enum ItemStatus
    {
        Ready,
        CallItem,
        PickupItem
    }

    /// <summary>
    /// Defult holds until pooled HP first falls to 95%. After that, the phase alternates between
    /// waiting to spawn and waiting to collect.
    /// </summary>
    protected enum Status
    {
        Defult,
        WaitForCallItem,
        WaitForPickupItem
    }
}
