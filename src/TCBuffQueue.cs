/*
 * Holds the active buffs of the player (one list) and of each monster (lists keyed by oid), and
 * notifies UI listeners when they change. Removal happens in two phases: removing a buff
 * invalidates it at once and queues it in a temp list, but leaves it in the active list. Update,
 * or the next add for the same owner, destroys queued buffs, removes them and sends Remove
 * notifications. Lookups by id skip queued buffs, while the list accessors still return them.
 * RunPlayerBuff and RunMonsterBuff advance one round and queue expired buffs.
 */
using Game.BuffScript;
using Game.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TCBuffQueue : Singleton<TCBuffQueue>
{
    private List<TCBuffInstance> m_PlayerBuffList = new List<TCBuffInstance>();
    private List<IPlayerBuffUpdate> m_PlayerListeners = new List<IPlayerBuffUpdate>();
    /// <summary>
    /// Buffs invalidated but not yet destroyed; each one is still present in m_PlayerBuffList until
    /// ClearTempPlayerBuff runs.
    /// </summary>
    private List<TCBuffInstance> m_TempPlayerBuffList = new List<TCBuffInstance>();
    /// <summary>
    /// Keyed by monster oid, while the pending-removal map below is keyed by the TCMonster object
    /// itself.
    /// </summary>
    private Dictionary<int, List<TCBuffInstance>> m_MonsterBuffList = new Dictionary<int, List<TCBuffInstance>>();
    /// <summary>
    /// Used only for registration checks; notifications go to the cell passed in, or to the
    /// monster's monsterCell, not to each entry of this list.
    /// </summary>
    private List<IMonsterBuffUpdate> m_MonsterListeners = new List<IMonsterBuffUpdate>();
    private Dictionary<TCMonster, List<TCBuffInstance>> m_TempMonsterBuffList = new Dictionary<TCMonster, List<TCBuffInstance>>();

    public TCBuffQueue()
    {
        this._initialize();
    }

    public void AddMonsterBuff(TCMonster monster, TCBuffInstance buff)
    {
        if ((monster != null) && (buff != null))
        {
            // Flushing this monster's pending removals first means the cap below counts only live
            // buffs.
            this.ClearTempMonsterBuff(monster);
            if (!this.m_MonsterBuffList.ContainsKey(monster.oid))
            {
                this.m_MonsterBuffList.Add(monster.oid, new List<TCBuffInstance>());
            }
            // Seven buffs is the limit; an eighth is dropped with only a log message.
            if (this.m_MonsterBuffList[monster.oid].Count >= 7)
            {
                Debug.LogError("怪物最多只能有7个buff");
            }
            else
            {
                for (int i = 0; i < this.m_MonsterBuffList[monster.oid].Count; i++)
                {
                    TCBuffInstance obj2 = this.m_MonsterBuffList[monster.oid][i];
                    if (obj2.config.id == buff.config.id)
                    {
                        // A buff with the same id is queued for removal and replaced. The old one
                        // stays in the list, invalidated, until the next flush, and id lookups
                        // skip it.
                        this.RemoveMonsterBuff(monster, obj2, true);
                        break;
                    }
                }
                this.m_MonsterBuffList[monster.oid].Add(buff);
                // Initialize runs after the buff is in the list, so a script that looks up buffs
                // during setup can already find this one.
                buff.Initialize(monster.combat);
                if (monster.monsterCell != null)
                {
                    this.FireMonsterBuffListener(buff, monster.monsterCell, BuffOperate.Add);
                }
            }
        }
    }

    public bool AddPlayerBuff(TCBuffInstance buff, TCPlayer player)
    {
        // Same cap as monsters: seven buffs, one for each HUD slot. This is the only path that
        // returns false.
        if (this.m_PlayerBuffList.Count < 7)
        {
            // The cap is checked before this flush, so buffs already queued for removal still
            // count toward the seven.
            this.ClearTempPlayerBuff();
            foreach (TCBuffInstance instance in this.m_PlayerBuffList)
            {
                if (instance.config.id == buff.config.id)
                {
                    // Replacing queues the old instance rather than removing it, so the foreach
                    // can safely continue, although it breaks at once anyway.
                    this.RemovePlayerBuff(instance, true);
                    break;
                }
            }
            this.m_PlayerBuffList.Add(buff);
            buff.Initialize(player.combat);
            this.FireAllPlayerListeners(buff, BuffOperate.Add);
            return true;
        }
        Debug.LogError("玩家最多只能有7个buff");
        return false;
    }

    public void ClearAllMonsterBuff()
    {
        // Drops every monster buff without invalidating or destroying it and without notifying
        // cells.
        this.m_TempMonsterBuffList.Clear();
        this.m_MonsterBuffList.Clear();
    }

    private void ClearTempMonsterBuff(TCMonster m = null)
    {
        // A null m flushes the queued buffs of every monster; otherwise only m's buffs are
        // flushed.
        if (m == null)
        {
            foreach (TCMonster monster in this.m_TempMonsterBuffList.Keys)
            {
                foreach (TCBuffInstance instance in this.m_TempMonsterBuffList[monster])
                {
                    instance.DestoryBuff();
                    if (this.m_MonsterBuffList.ContainsKey(monster.oid))
                    {
                        this.m_MonsterBuffList[monster.oid].Remove(instance);
                        // An empty list is removed, so ContainsKey on the oid also means the
                        // monster has at least one buff.
                        if (this.m_MonsterBuffList[monster.oid].Count == 0)
                        {
                            this.m_MonsterBuffList.Remove(monster.oid);
                        }
                        // Remove is sent only when the buff was still in the active map and the
                        // monster has a cell.
                        if (monster.monsterCell != null)
                        {
                            this.FireMonsterBuffListener(instance, monster.monsterCell, BuffOperate.Remove);
                        }
                    }
                }
            }
            this.m_TempMonsterBuffList.Clear();
        }
        else if (this.m_TempMonsterBuffList.ContainsKey(m))
        {
            foreach (TCBuffInstance instance2 in this.m_TempMonsterBuffList[m])
            {
                instance2.DestoryBuff();
                if (this.m_MonsterBuffList.ContainsKey(m.oid))
                {
                    this.m_MonsterBuffList[m.oid].Remove(instance2);
                    if (this.m_MonsterBuffList[m.oid].Count == 0)
                    {
                        this.m_MonsterBuffList.Remove(m.oid);
                    }
                    if (m.monsterCell != null)
                    {
                        this.FireMonsterBuffListener(instance2, m.monsterCell, BuffOperate.Remove);
                    }
                }
            }
            this.m_TempMonsterBuffList.Remove(m);
        }
    }

    private void ClearTempPlayerBuff()
    {
        foreach (TCBuffInstance instance in this.m_TempPlayerBuffList)
        {
            instance.DestoryBuff();
            this.m_PlayerBuffList.Remove(instance);
            this.FireAllPlayerListeners(instance, BuffOperate.Remove);
        }
        // Clearing afterwards lets the foreach run over an unchanged list; the buffs removed
        // inside the loop come from the other list.
        this.m_TempPlayerBuffList.Clear();
    }

    public void ClearMonsterBuff(TCMonster monster, bool removeForce = true)
    {
        if (this.m_MonsterBuffList.ContainsKey(monster.oid))
        {
            foreach (TCBuffInstance instance in this.m_MonsterBuffList[monster.oid])
            {
                // This reduces to removeForce, canClear, or the monster being dead; a dead monster
                // loses even buffs that cannot be cleared.
                if (removeForce || (instance.config.canClear || (!instance.config.canClear && !monster.alive)))
                {
                    instance.InvaildBuff();
                    if (!this.m_TempMonsterBuffList.ContainsKey(monster))
                    {
                        this.m_TempMonsterBuffList.Add(monster, new List<TCBuffInstance>());
                    }
                    this.m_TempMonsterBuffList[monster].Add(instance);
                }
            }
        }
    }

    public void ClearPlayerBuff(bool delay, bool bRemoveForce)
    {
        // With delay set, buffs are only invalidated and queued, and they stay visible in
        // playerBuffList until the next flush.
        if (delay)
        {
            foreach (TCBuffInstance instance in this.m_PlayerBuffList)
            {
                if (instance != null)
                {
                    if (bRemoveForce || instance.config.canClear)
                    {
                        instance.InvaildBuff();
                        this.m_TempPlayerBuffList.Add(instance);
                    }
                }
            }
        }
        else
        {
            // Matches are collected first and removed after the loop, because a foreach cannot
            // remove from the list it is enumerating.
            List<TCBuffInstance> list = new List<TCBuffInstance>();
            foreach (TCBuffInstance instance2 in this.m_PlayerBuffList)
            {
                if (instance2 != null)
                {
                    if (bRemoveForce || instance2.config.canClear)
                    {
                        // Invalidate, destroy, notify and remove happen in the same order as a
                        // delayed removal, but all at once.
                        instance2.InvaildBuff();
                        instance2.DestoryBuff();
                        this.FireAllPlayerListeners(instance2, BuffOperate.Remove);
                        list.Add(instance2);
                    }
                }
            }
            foreach (TCBuffInstance instance3 in list)
            {
                this.m_PlayerBuffList.Remove(instance3);
            }
            list.Clear();
        }
    }

    public TCBuffInstance CreateBuffInstance(int id)
    {
        return Singleton<TCBuffManager>.Instance.CreateBuffInstance(id);
    }

    public TCBuffScript CreateBuffScript(TCBuffInstance buff)
    {
        return Singleton<TCBuffManager>.Instance.CreateBuffScript(buff);
    }

    /// <summary>
    /// Replays every buff the cell's monster holds with the given operation; this sends Add on
    /// register, Remove on unregister and Update after a round.
    /// </summary>
    private void FireAllMonsterBuffListener(TCCellMonster cell, BuffOperate ope)
    {
        if ((cell != null) && ((cell.monster != null) && this.m_MonsterBuffList.ContainsKey(cell.monster.oid)))
        {
            List<TCBuffInstance> list = this.m_MonsterBuffList[cell.monster.oid];
            foreach (TCBuffInstance instance in list)
            {
                this.FireMonsterBuffListener(instance, cell, ope);
            }
        }
    }

    private void FireAllPlayerListeners(TCBuffInstance buff, BuffOperate ope)
    {
        foreach (IPlayerBuffUpdate update in this.m_PlayerListeners)
        {
            this.FirePlayerListener(update, buff, ope);
        }
    }

    private void FireMonsterBuffListener(TCBuffInstance buff, IMonsterBuffUpdate i, BuffOperate ope)
    {
        i.OnMonsterBuffUpdate(buff, ope);
    }

    private void FirePlayerListener(IPlayerBuffUpdate i, TCBuffInstance buff, BuffOperate ope)
    {
        if (i != null)
        {
            i.OnPlayerBuffUpdate(buff, ope);
        }
    }

    /// <summary>
    /// A null combat returns null; the TCMonster overload instead needs a non-null monster because
    /// it reads monster.oid.
    /// </summary>
    public TCBuffInstance GetMonsterBuff(TCCombatMonster combat, int id)
    {
        if (combat != null)
        {
            return this.GetMonsterBuff(combat.monster, id);
        }
        return null;
    }

    /// <summary>
    /// Returns the first buff with this id that is not queued for removal; after a replacement that
    /// is the new instance, not the old one.
    /// </summary>
    public TCBuffInstance GetMonsterBuff(TCMonster monster, int id)
    {
        if (this.m_MonsterBuffList.ContainsKey(monster.oid))
        {
            foreach (TCBuffInstance instance in this.m_MonsterBuffList[monster.oid])
            {
                if (instance.config.id == id)
                {
                    if (!this.m_TempMonsterBuffList.ContainsKey(monster))
                    {
                        return instance;
                    }
                    if (!this.m_TempMonsterBuffList[monster].Contains(instance))
                    {
                        return instance;
                    }
                }
            }
        }
        return null;
    }

    public List<TCBuffInstance> GetMonsterBuffList(TCMonster monster)
    {
        if (this.m_MonsterBuffList.ContainsKey(monster.oid))
        {
            return this.m_MonsterBuffList[monster.oid];
        }
        // A missing monster gets a new empty list on each call; adding to it registers nothing. A
        // list that is returned can still contain queued buffs.
        return new List<TCBuffInstance>();
    }

    public TCBuffInstance GetPlayerBuff(int id)
    {
        foreach (TCBuffInstance instance in this.m_PlayerBuffList)
        {
            // Buffs queued for removal are skipped, so a replaced id resolves to its new instance.
            if ((instance.config.id == id) && !this.m_TempPlayerBuffList.Contains(instance))
            {
                return instance;
            }
        }
        return null;
    }

    public void Initialize()
    {
    }

    protected void _initialize()
    {
    }

    public void RegisterMonsterBuffListener(TCCellMonster cell)
    {
        if ((cell != null) && !this.m_MonsterListeners.Contains(cell))
        {
            this.m_MonsterListeners.Add(cell);
            // A newly registered cell at once receives Add for every buff its monster already
            // holds.
            this.FireAllMonsterBuffListener(cell, BuffOperate.Add);
        }
    }

    public void RegisterPlayerListener(IPlayerBuffUpdate i)
    {
        if (!this.m_PlayerListeners.Contains(i))
        {
            // A new player listener is sent Add for each current buff, including any still queued
            // for removal.
            this.m_PlayerListeners.Add(i);
            foreach (TCBuffInstance instance in this.m_PlayerBuffList)
            {
                this.FirePlayerListener(i, instance, BuffOperate.Add);
            }
        }
    }

    public void RemoveMonsterBuff(TCMonster monster, TCBuffInstance buff, bool removeForce)
    {
        // Nothing happens unless the monster has a buff list; the buff is only queued and stays in
        // the list until the next flush.
        if ((buff != null) && this.m_MonsterBuffList.ContainsKey(monster.oid))
        {
            if (removeForce || (buff.config.canClear || (!buff.config.canClear && !monster.alive)))
            {
                buff.InvaildBuff();
                if (!this.m_TempMonsterBuffList.ContainsKey(monster))
                {
                    this.m_TempMonsterBuffList.Add(monster, new List<TCBuffInstance>());
                }
                this.m_TempMonsterBuffList[monster].Add(buff);
            }
        }
    }

    public void RemoveMonsterBuff(TCMonster monster, int buffId, bool removeForce = true)
    {
        TCBuffInstance monsterBuff = this.GetMonsterBuff(monster, buffId);
        if (monsterBuff != null)
        {
            this.RemoveMonsterBuff(monster, monsterBuff, removeForce);
        }
    }

    public void RemovePlayerBuff(TCBuffInstance buff, bool bForce)
    {
        if (buff != null)
        {
            if (buff.config.canClear || bForce)
            {
                // Non-forced removal ignores buffs whose config has canClear false.
                this.m_TempPlayerBuffList.Add(buff);
                buff.InvaildBuff();
            }
        }
    }

    public void RemovePlayerBuff(int buffId, bool bForce)
    {
        TCBuffInstance playerBuff = this.GetPlayerBuff(buffId);
        if (playerBuff != null)
        {
            this.RemovePlayerBuff(playerBuff, bForce);
        }
    }

    public void RunMonsterBuff(TCMonster monster)
    {
        if (monster != null)
        {
            List<TCBuffInstance> list = this.monsterBuffList(monster.oid);
            if (list != null)
            {
                // Indexing is safe because an expired buff is only queued, so the list keeps its
                // length during the loop.
                for (int i = 0; i < list.Count; i++)
                {
                    this.RunMonsterBuff(monster, list[i]);
                }
            }
        }
    }

    public void RunMonsterBuff(TCMonster monster, TCBuffInstance buff)
    {
        // NextRound returning false means the buff has expired, and it is removed with force
        // regardless of canClear.
        if (!buff.NextRound())
        {
            this.RemoveMonsterBuff(monster, buff, true);
        }
        else if (monster.cell != null)
        {
            // Each surviving buff sends Update for every buff of the monster; with three surviving
            // buffs, the cell gets nine Update calls this round.
            this.FireAllMonsterBuffListener(monster.monsterCell, BuffOperate.Update);
        }
    }

    public void RunPlayerBuff()
    {
        for (int i = 0; i < this.m_PlayerBuffList.Count; i++)
        {
            TCBuffInstance buff = this.m_PlayerBuffList[i];
            // Expired buffs are queued rather than removed, so i stays aligned with the list.
            if (!buff.NextRound())
            {
                this.RemovePlayerBuff(buff, true);
            }
            else
            {
                this.FireAllPlayerListeners(buff, BuffOperate.Update);
            }
        }
    }

    public static void SetBuffImage(ref UIImageItem imageItem, TCBuffInstance buff)
    {
        if ((imageItem != null) && (buff != null))
        {
            imageItem.ResetImage();
            Sprite sprite = Singleton<TCIconManager>.Instance.CreateBuffIconSprite(buff.config.icon);
            imageItem.SetItemIcon(sprite, false);
            imageItem.datas = buff;
            // The round counter is shown only when leftRound is positive; zero or less hides it.
            if (buff.leftRound > 0)
            {
                imageItem.text = buff.leftRound.ToString();
                imageItem.bShowCountNum = true;
            }
            else
            {
                imageItem.bShowCountNum = false;
            }
        }
    }

    public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<TCBuffInstance>> allMonsterBuffList
    {
        get
        {
            // Returns the live dictionary, so changes made by the caller alter the queue's state.
            return this.m_MonsterBuffList;
        }
    }

    /// <summary>
    /// Returns null for an unknown oid, unlike GetMonsterBuffList, which returns an empty list.
    /// </summary>
    public System.Collections.Generic.List<TCBuffInstance> monsterBuffList(int id)
    {
        if (this.m_MonsterBuffList.ContainsKey(id))
        {
            return this.m_MonsterBuffList[id];
        }
        return null;
    }

    public List<TCBuffInstance> playerBuffList
    {
        get
        {
            return this.m_PlayerBuffList;
        }
    }

    public void Update()
    {
        // Completes every queued removal; until this runs, invalidated buffs remain in the active
        // lists and have not been destroyed.
        this.ClearTempPlayerBuff();
        this.ClearTempMonsterBuff(null);
    }

    public void UnregisterPlayerListener(IPlayerBuffUpdate i)
    {
        this.m_PlayerListeners.Remove(i);
    }

    public void UnregitserMonsterBuffListener(TCCellMonster cell)
    {
        if (this.m_MonsterListeners.Contains(cell))
        {
            // Remove is sent for all of the monster's buffs before the cell is dropped, so the
            // cell can clear its display.
            this.FireAllMonsterBuffListener(cell, BuffOperate.Remove);
            this.m_MonsterListeners.Remove(cell);
        }
    }

    public enum BuffOperate
    {
        Add,
        Remove,
        Update
    }

    public enum BuffTarget
    {
        Player,
        Monster
    }

    /// <summary>
    /// Implemented by TCCellMonster, which is registered and notified through this interface.
    /// </summary>
    public interface IMonsterBuffUpdate
    {
        void OnMonsterBuffUpdate(TCBuffInstance buff, TCBuffQueue.BuffOperate ope);
    }

    public interface IPlayerBuffUpdate
    {
        void OnPlayerBuffUpdate(TCBuffInstance buff, TCBuffQueue.BuffOperate ope);
    }
}
