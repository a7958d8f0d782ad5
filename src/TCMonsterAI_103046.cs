/*
 * Boss behaviour that summons a group of four monsters into four fixed cells from time to time and
 * drives one of them as an exploding minion. A round counter, advanced by the combat Round event,
 * decides when to summon and when the explosive detonates. The list of summons also serves as the
 * flag that a group is present. Killing the explosive through its Die event clears the whole
 * group, while a detonation instead raises the level of the boss's buff 1407. That level drops
 * back to zero whenever the boss is at full health. Initialize must run before any round event,
 * since it fills the cell and id lists that summoning reads in parallel.
 */
using System;
using System.Collections.Generic;
public class TCMonsterAI_103046 : TCMonsterAI, TCCombat.ICombatAction
{
    /// <summary>
    /// Summons currently owned by the boss; while this list is non-empty, no new group is summoned.
    /// </summary>
    private readonly List<TCMonster> m_SpawnMonsterList = new List<TCMonster>();
    public TCMonsterAI_103046(TCMonster monster, string param) : base(monster, param)
    {
    }
    /// <summary>
    /// Rounds counted since the last reset, seeded from the combat's current round in Initialize.
    /// </summary>
    private int m_Round;
    private TCMonster m_ExplodeMonster;
    private Game.BuffScript.TCNuQiBuff m_Buff;
    private readonly List<int> m_SpawnMonsterIdList = new List<int>();
    private readonly int m_ExplodeMonsterId = 103124;
    /// <summary>
    /// Target cells, read by the same index as m_SpawnMonsterIdList, so both lists hold four
    /// entries.
    /// </summary>
    private readonly List<TCCell> m_CellList = new List<TCCell>();
    public override void Initialize()
    {
        monster.combat.RegisterActionListener(TCCombat.CombatAction.Round, this);
        m_Round = monster.combat.round;
        m_Buff = Singleton<TCBuffQueue>.Instance.GetMonsterBuff(monster, 1407).buffScript as
            Game.BuffScript.TCNuQiBuff;
        m_CellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(103024, false));
        m_CellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(103025, false));
        m_CellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(103042, false));
        m_CellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(103045, false));
        m_SpawnMonsterIdList.Add(m_ExplodeMonsterId);
        m_SpawnMonsterIdList.Add(103162);
        m_SpawnMonsterIdList.Add(103163);
        m_SpawnMonsterIdList.Add(103164);
    }
    public override void OnMonsterDie()
    {
        // Stops round events first, so no summoning happens while the group is being cleared.
        monster.combat.UnregisterActionListener(this);
        ClearSpawnMonster();
    }

    /// <summary>
    /// Kills every summon still alive and forgets all of them, which lets a later fifth round
    /// summon a new group.
    /// </summary>
    private void ClearSpawnMonster()
    {
        for (int index = 0; index < m_SpawnMonsterList.Count; ++index)
        {
            if (m_SpawnMonsterList[index].alive)
                m_SpawnMonsterList[index].combat.Die(null, true);
        }
        m_SpawnMonsterList.Clear();
    }
    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        if (action == TCCombat.CombatAction.Round)
        {
            m_Round++;
            if (m_SpawnMonsterList.Count == 0)
            {
                // A random comparer reorders the ids, so the cell each summon lands in varies from
                // one group to the next.
                m_SpawnMonsterIdList.Sort((a, b) => new Random().Next(-1, 1));

                // Example: after a reset to 0, the group appears on the fifth round event that
                // finds no summons present.
                if (m_Round == 5)
                {
                    m_Round = 0;
                    for (int i = 0; i < m_SpawnMonsterIdList.Count; i++)
                    {
                        var summon = Singleton<TCActorManager>.Instance.CreateActor(m_SpawnMonsterIdList[i],
                                    TCCell.CellType.Monster) as
                                TCMonster;
                        if (summon != null)
                        {
                            m_CellList[i].AttachActor(summon);
                            summon.Initialize(true, true);
                            // Summons get buff 1431 only if the boss carries it at the moment of
                            // summoning.
                            if (Singleton<TCBuffQueue>.Instance.GetMonsterBuff(monster, 1431) != null)
                            {
                                var buffInstance = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1431);
                                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(summon, buffInstance);
                            }
                            if (m_SpawnMonsterIdList[i] == m_ExplodeMonsterId)
                            {
                                m_ExplodeMonster = summon;
                                // Only the explosive's death is listened to, and the Die branch
                                // below relies on that.
                                summon.combat.RegisterActionListener(TCCombat.CombatAction.Die, this);
                            }
                            m_SpawnMonsterList.Add(summon);
                        }
                    }
                }
            }
            else if (m_ExplodeMonster != null)
            {
                // After a summon, m_Round restarts at 0, so rounds 1 and 2 call
                // TargetMonsterUnderAttack and round 3 detonates.
                if (m_Round <= 2)
                {
                    m_ExplodeMonster.GetAI<TCExplodeAI>().TargetMonsterUnderAttack();
                }
                else if (m_Round >= 3)
                {
                    m_Round = 0;
                    m_ExplodeMonster.GetAI<TCExplodeAI>().PlayerTriggerExplode();
                    m_ExplodeMonster = null;
                    // Each detonation raises the boss's buff level by one.
                    m_Buff.AddLevel();
                }
            }
        }
        else if (action == TCCombat.CombatAction.Die)
        {
            // Killing the explosive before it detonates removes it, kills the remaining summons
            // and restarts the five-round wait.
            m_Round = 0;
            m_ExplodeMonster.combat.UnregisterActionListener(this);
            m_SpawnMonsterList.Remove(m_ExplodeMonster);
            m_ExplodeMonster = null;
            ClearSpawnMonster();
        }
    }
    protected override void _onExcute()
    {
        // Once the boss is back at full health, the accumulated buff level is dropped.
        if (monster.hp == monster.combat.hpMax)
        {
            Reset();
        }
    }
    private void Reset()
    {
        if (m_Buff != null && m_Buff.level != 0)
        {
            m_Buff.SetLevel(0);
        }
    }
}
