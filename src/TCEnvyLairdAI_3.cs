using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss that summons minions at 80% HP, marks one as slayer and gains a buff at 70%, and cannot
/// truly die while minions live.
/// </summary>
public class TCEnvyLairdAI_3 : TCMonsterAI, TCCombat.ICombatAction
{
    protected TCEnvyLairdAI_3.Status m_Status;
    protected TCEnvyLairdAI_3.Act m_CurAct;
    protected List<int> m_MonsterIdList = new List<int>();
    protected List<TCMonster> m_MonsterList = new List<TCMonster>();
    protected List<TCCell> m_CellList = new List<TCCell>();
    private int m_RageLevel;

    public TCEnvyLairdAI_3(TCMonster monster, string param)
        : base(monster, param)
    { }

    public override void Initialize()
    {
        this.m_MonsterIdList.Clear();
        this.m_MonsterIdList.Add(102103);
        this.m_MonsterIdList.Add(102104);
        this.m_MonsterIdList.Add(102105);
        this.m_MonsterIdList.Add(102106);
        this.m_MonsterIdList.Add(102107);
        this.m_MonsterIdList.Add(102108);
        // Spawn cells pair with minion ids by position but are only indexed by spawned count, so
        // order matters.
        this.m_CellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(102054, false));
        this.m_CellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(102057, false));
        this.m_CellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(102061, false));
        this.m_CellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(102064, false));
        this.m_CellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(102067, false));
        this.m_CellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(102073, false));
        this.m_CurAct = TCEnvyLairdAI_3.Act.Act_1;
        // Lets OnMonsterDie intercept lethal damage instead of dying outright.
        this.monster.feignDeath = true;
        this.monster.combat.RegisterActionListener(TCCombat.CombatAction.Reborn, (TCCombat.ICombatAction)this);
    }

    public override void OnMonsterDie()
    {
        if (!this.monster.feignDeath)
            return;
        // Faking death while minions live: drops items 1056 and 1057 on the boss's cell and buffs
        // every remaining minion.
        if (this.m_MonsterList.Count > 0)
        {
            // Looks up the cell by the boss's config id.
            TCCell cell = Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(this.monster.config.id, false);
            Singleton<TCItemQueue>.Instance.AddItemInstanceToMap(Singleton<TCItemManager>.Instance.CreateItemInstance(1056), cell, true);
            Singleton<TCItemQueue>.Instance.AddItemInstanceToMap(Singleton<TCItemManager>.Instance.CreateItemInstance(1057), cell, true);
            foreach (TCMonster monster in this.m_MonsterList)
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(monster, Singleton<TCBuffManager>.Instance.CreateBuffInstance(1223));
        }
        else
        {
            // Feign death is cleared before ForceDie so the re-entry into OnMonsterDie takes the
            // early return.
            this.monster.feignDeath = false;
            this.monster.combat.ForceDie(false, true);
        }
    }

    protected override void _onExcute()
    {
        // Only Act_1 runs this logic; nothing shown here ever changes the act.
        if (this.m_CurAct != TCEnvyLairdAI_3.Act.Act_1)
            return;
        // Back at full HP after summoning means the fight was abandoned, so everything is undone.
        if (this.m_Status == TCEnvyLairdAI_3.Status.Status_1 && this.monster.combat.hp == this.monster.combat.hpMax)
        {
            this.ResetStatus();
        }
        else
        {
            // Each threshold fires once because the status only moves forward: 0 to 1 at 80%, 1 to
            // 2 at 70%.
            if (this.m_Status == TCEnvyLairdAI_3.Status.Status_0 && (double)this.monster.combat.hp <= (double)this.monster.combat.hpMax * 0.800000011920929)
            {
                this.m_Status = TCEnvyLairdAI_3.Status.Status_1;
                this.CallMonster();
            }
            else
            {
                if (this.m_Status != TCEnvyLairdAI_3.Status.Status_1 || (double)this.monster.combat.hp > (double)this.monster.combat.hpMax * 0.699999988079071)
                    return;
                this.m_Status = TCEnvyLairdAI_3.Status.Status_2;
                if (this.m_MonsterList.Count > 0)
                {
                    TCMonster monster = this.m_MonsterList[UnityEngine.Random.Range(0, this.m_MonsterList.Count)];
                    monster.GetAI<TCEnvyLaird3_MonsterAI>().slayer = true;
                }
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(this.monster, Singleton<TCBuffManager>.Instance.CreateBuffInstance(1224));
            }
        }
    }

    private void ResetStatus()
    {
        this.m_Status = TCEnvyLairdAI_3.Status.Status_0;
        this.m_CurAct = TCEnvyLairdAI_3.Act.Act_1;
        // Removes item 1056 from the bag with a swallowing animation toward the boss cell, so the
        // reward cannot be kept after a reset.
        TCItemInstance itemInstanceByItemId = Singleton<TCItemQueue>.Instance.GetItemInstanceByItemId(1056, TCItemQueue.ItemPosition.Bag);
        if (itemInstanceByItemId != null)
        {
            Game.UI.UIImageItem imageItemByItem = Singleton<Game.UI.UIManager>.Instance.GetUI<Game.UI.UIMain>().GetImageItemByItem(itemInstanceByItemId);
            Vector2 screenPoint = (Vector2)imageItemByItem.transform.TransformDirection(imageItemByItem.transform.position);
            TCMonsterEatOther.Create(screenPoint, this.monster.cell.rectTransform, imageItemByItem.Item.sprite, new Vector2(imageItemByItem.width, imageItemByItem.height), TCMonsterEatOther.ScaleModel.MaxToMin, 0.03f, (TCMonsterEatOther.OnFinishDelagate)null, (object)null);
            Singleton<TCItemQueue>.Instance.DestroyItem(itemInstanceByItemId, itemInstanceByItemId.count, TCItemQueue.ItemPosition.Bag);
        }
        foreach (TCMonster monster in this.m_MonsterList)
        {
            // Unregister before ForceDie so the minion's death does not count toward rage.
            monster.combat.UnregisterActionListener((TCCombat.ICombatAction)this);
            monster.combat.ForceDie(true, true);
        }
        this.m_MonsterList.Clear();
        if (this.m_RageLevel <= 0)
            return;
        // Rage buff ids are 1224 plus the level, so level 2 removes 1226. The next fight starts
        // again at level 0.
        Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(this.monster, 1224 + this.m_RageLevel, true);
        this.m_RageLevel = 0;
    }

    private void CallMonster()
    {
        int index = 0;
        foreach (int configId in this.m_MonsterIdList)
        {
            // Skips minions that are already alive, so a repeat summon never duplicates them.
            if (Singleton<TCActorManager>.Instance.GetActorByConfigId(configId) == null)
            {
                TCMonster actor = Singleton<TCActorManager>.Instance.CreateActor(configId, TCCell.CellType.Monster) as TCMonster;
                if (actor != null)
                {
                    TCCell cell = this.m_CellList[index];
                    if (cell.type != TCCell.CellType.Monster)
                    {
                        // ChangeType returns a new cell, which takes the old one's place in the
                        // list.
                        cell = cell.ChangeType(TCCell.CellType.Monster);
                        this.m_CellList[index] = cell;
                    }
                    cell.DetachActor();
                    cell.AttachActor((TCActor)actor);
                    actor.Initialize(true, true);
                    actor.combat.RegisterActionListener(TCCombat.CombatAction.Die, (TCCombat.ICombatAction)this);
                    this.m_MonsterList.Add(actor);
                    ++index;
                }
            }
        }
    }

    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        if (action == TCCombat.CombatAction.Die && actor != this.monster.combat && this.monster.alive)
        {
            // Each minion death swaps the previous rage buff for the next one, for example level 1
            // changes 1224 into 1225.
            ++this.m_RageLevel;
            Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(this.monster, 1224 + this.m_RageLevel - 1, true);
            Singleton<TCBuffQueue>.Instance.AddMonsterBuff(this.monster, Singleton<TCBuffManager>.Instance.CreateBuffInstance(1224 + this.m_RageLevel));
            actor.UnregisterActionListener((TCCombat.ICombatAction)this);
            // Once the list is empty, the next lethal hit kills the boss for real.
            this.m_MonsterList.Remove((actor as TCCombatMonster).monster);
        }
        else
        {
            // Reborn of the boss itself restores the starting state.
            if (action != TCCombat.CombatAction.Reborn || actor != this.monster.combat)
                return;
            this.ResetStatus();
        }
    }

    protected enum Status
    {
        Status_0 = 0,
        Status_1 = 1,
        Status_2 = 2,
    }

    protected enum Act
    {
        Act_1 = 0,
        Act_2 = 1,
        Act_3 = 2,
    }
}
