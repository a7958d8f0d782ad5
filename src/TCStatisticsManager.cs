/*
 * Collects end-of-level statistics for the player. LevelBegin must be called first. It starts
 * listening to bag additions, resets the item tally and the data object, notes the start time and
 * counts the level's cells. Between the two calls, ItemUpdate tallies items entering the bag.
 * LevelFinish then fills in the rest from the player's combat totals and the cells' final state,
 * and stops listening. The data property returns the same object until the next LevelBegin
 * replaces it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TCStatisticsManager : Singleton<TCStatisticsManager>, TCItemQueue.IItemUpdateInterface
{
    public class StatisticsData
    {
        public TimeSpan time;
        public int deadCount;
        public int resetAttrCount;
        public int level;
        public int exp;
        public int gold;
        public int spendGold; 
        public int totalCell;
        public int openCell;
        public int totalMonster;
        public int killMonster;
        public int equipCount;
        public int itemCount;
    }


    private StatisticsData m_Data;

    public StatisticsData data
    {
        get { return m_Data; }
    }

    private DateTime m_BeginTime;

    /// <summary>
    /// Per item instance, how many units entered the bag during the level.
    /// </summary>
    private Dictionary<TCItemInstance, int> m_ItemList = new Dictionary<TCItemInstance, int>();

    /// <summary>
    /// Cells of type None are not counted at all; monster cells count toward both totals.
    /// </summary>
    public void LevelBegin()
    {
        TCItemQueue.Instance.RegisterListener(TCItemQueue.ItemPosition.Bag, this);
        m_ItemList.Clear();
        m_Data = new StatisticsData();

        m_BeginTime = DateTime.Now;

        List<TCCell> cells = TCChapterManager.Instance.curChapter.curLevel.GetAllCells();
        int totalMonster = 0;
        int totalCell = 0;
        foreach (TCCell temCell in cells)
        {
            if (temCell.type != TCCell.CellType.None)
            {
                totalCell++;
            }
            if (temCell.type == TCCell.CellType.Monster)
            {
                totalMonster++;
            }
        }
        m_Data.totalCell = totalCell;
        m_Data.totalMonster = totalMonster;
    }

    public void LevelFinish()
    {
        TCPlayer player = TCPlayerManager.Instance.player;
        // Wall-clock time since LevelBegin, so any time the game sits paused is included.
        m_Data.time = DateTime.Now - m_BeginTime;
        m_Data.deadCount = player.combat.deathTimes;
        m_Data.resetAttrCount = player.combat.resetAttrCount;
        m_Data.level = player.combat.level;
        m_Data.exp = player.combat.totalExp;
        m_Data.gold = player.combat.totalGold;
        // Spent gold is total earned minus gold on hand: 500 earned with 120 left gives 380.
        m_Data.spendGold = m_Data.gold - player.combat.gold;


        List<TCCell> cells = TCChapterManager.Instance.curChapter.curLevel.GetAllCells();
        int lockCell = 0;
        int liveMonster = 0;

        foreach (TCCell temCell in cells)
        {
            if (temCell.type != TCCell.CellType.None)
            {
                // A non-None cell still in status Null or Lock counts as unopened, and openCell is
                // the rest. For example, 40 cells with 6 locked gives 34 opened.
                if (temCell.status == TCActor.ActorStatus.Null || temCell.status == TCActor.ActorStatus.Lock)
                {
                    lockCell++;
                }
            }
            if (temCell.type == TCCell.CellType.Monster)
            {
                // A monster counts as alive only if its actor exists, is alive and still passes
                // TCActorManager.ActorIsExists. killMonster is the remainder, so 10 monster cells
                // with 3 alive give 7 kills.
                if (temCell.actor != null && (temCell.actor as TCMonster).alive && TCActorManager.Instance.ActorIsExists(temCell.actor))
                {
                    liveMonster++;
                }
            }
        }

        m_Data.openCell = m_Data.totalCell - lockCell;
        m_Data.killMonster = m_Data.totalMonster - liveMonster;

        int equipCount = 0;
        int itemCount = 0;
        // Units are split between equipment and other items by the item config's IsEquip flag.
        foreach (TCItemInstance item in m_ItemList.Keys)
        {
            if (item.config.IsEquip)
            {
                equipCount += m_ItemList[item];
            }
            else
            {
                itemCount += m_ItemList[item];
            }
        }

        m_Data.equipCount = equipCount;
        m_Data.itemCount = itemCount;

        TCItemQueue.Instance.UnregisterListener(TCItemQueue.ItemPosition.Bag,this);


    }

    public void ItemUpdate(TCItemQueue.ItemPosition pos, TCItemInstance item, TCItemQueue.ItemOperation ope)
    {
        // Only additions to the bag count. The first time an instance is seen, its whole current
        // count is recorded. Later additions of the same instance add one each, and only when
        // newItemMark is set.
        if (pos == TCItemQueue.ItemPosition.Bag && ope == TCItemQueue.ItemOperation.Add)
        {
            if (!m_ItemList.ContainsKey(item))
            {
                m_ItemList.Add(item,item.count);
            }
            else if(item.newItemMark)
            {
                m_ItemList[item]++;
            }
        }
    }
}
