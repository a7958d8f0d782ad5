/*
 * Boss behaviour that splits the boss into phantasms on its first reborn. The constructor rolls an
 * hp offset that FixedHpMax adds to base hpMax. Initialize collects five cells by id, lets the
 * combat reborn instead of dying, and listens for Reborn. On that reborn the boss moves to a
 * random one of the five cells while the other four get phantasm copies whose Die actions are also
 * heard; killing any phantasm runs Reset, which clears them and restores the boss at its original
 * cell.
 */
using System;
using System.Collections.Generic;

public class TCPingingLairdAI_3 : TCMonsterAI, TCCombat.ICombatAction
{
    protected enum Status
    {
        status0,
        status1, 
    }
    protected Status m_Status;
    protected int m_ExternHp;
    private TCCell m_OriginCell;
    private List<TCMonster> m_PhantasmList = new List<TCMonster>();
    private List<TCCell> m_CellList = new List<TCCell>();

    public TCPingingLairdAI_3(TCMonster monster, string param)
        :base(monster, param)
    {
        // The offset is 1 to 10 and negative half the time, so it is never 0: a roll of 7 with a
        // coin of 1 gives -7.
        m_ExternHp = UnityEngine.Random.Range(1, 11);
        if (UnityEngine.Random.Range(0, 2) != 0)
        {
            m_ExternHp *= -1;
        }
    }

    private void FixedHpMax()
    {
        // Must be reapplied after every reborn, because Reborn reloads hpMax from config. Example:
        // base 200 with offset -3 gives 197, and hp is refilled to the new maximum.
        monster.combat.baseProperties.hpMax += m_ExternHp;
        monster.combat.SetHp(monster.combat.properties.hpMax, false);
    }

    public override void Initialize()
    {
        m_CellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(101060));
        m_CellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(101061));
        m_CellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(101063));
        m_CellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(101065));
        m_CellList.Add(Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell(101068));
        FixedHpMax();

        m_OriginCell = monster.cell;
        monster.combat.bCanReborn = true;
        monster.combat.RegisterActionListener(TCCombat.CombatAction.Reborn, this);
    }

    public override void OnMonsterDie()
    {
        foreach (TCMonster monster in m_PhantasmList)
        {
            monster.combat.ForceDie(false, false);
        }
        m_PhantasmList.Clear();
        monster.combat.UnregisterActionListener(this);

    }

    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        // status0 limits the split to the first reborn; Die is only registered on the phantasms.
        if (action == TCCombat.CombatAction.Reborn && m_Status == Status.status0)
        {
            //第一次复活，复制所有节点处的行商和自己互换
            FixedHpMax();
            m_Status = Status.status1;
            int rand = UnityEngine.Random.Range(0, m_CellList.Count);
            TCCell originCell = m_CellList[rand];
            foreach (TCCell cell in m_CellList)
            {
                cell.DetachActor();
                if (cell != originCell)
                {
                    TCMonster phantasm = CreatePhantasm(cell);
                    m_PhantasmList.Add(phantasm);
                    phantasm.combat.RegisterActionListener(TCCombat.CombatAction.Die, this);
                }
            }
            originCell.DetachActor();
            originCell.AttachActor(monster);
            (m_OriginCell.actor as TCMonster).OnTalk(1020, false);
        }
        else if (action == TCCombat.CombatAction.Die)
        {
            //已经复活了杀死第一只行商，第二只什么都没有，全部清理，重新刷新
            Reset();
        }
    }

    private void Reset()
    {
        foreach (TCMonster monster in m_PhantasmList)
        {
            // ForceDie runs without listeners, so dying phantasms do not call back into Reset.
            monster.combat.ForceDie(false, false);
        }
        m_PhantasmList.Clear();

        foreach (TCCell cell in m_CellList)
        {
            cell.DetachActor();
            if (cell != m_OriginCell)
            {
                cell.Invalid();
            }
        }

        // Reborn fires Reborn listeners while m_Status is still status1, so the split branch does
        // not run again; status0 is restored only at the end.
        monster.combat.Reborn();
        monster.combat.bCanReborn = true;
        // Reapplied after Reborn, which reloads hpMax from config.
        FixedHpMax();
        m_OriginCell.AttachActor(monster);
        monster.OnTalk(1021, false);

        m_Status = Status.status0;
    }

    protected override void _onExcute()
    {
    }

    private TCMonster CreatePhantasm(TCCell cell)
    {
        // The copy gets its own ±1..10 hp offset, and its def and atk are raised by 10: a boss
        // with base 200 hp, 5 def and 20 atk and a roll of +4 gives 204, 15 and 30.
        TCMonster monster = Singleton<TCActorManager>.Instance.CreatePhantasm(this.monster, cell);
        int hp = UnityEngine.Random.Range(1, 11);
        if (UnityEngine.Random.Range(0, 2) != 0)
        {
            hp *= -1;
        }
        monster.combat.baseProperties.hpMax = this.monster.combat.baseProperties.hpMax + hp;
        monster.combat.baseProperties.def = this.monster.combat.baseProperties.def + 10;
        monster.combat.baseProperties.atk = this.monster.combat.baseProperties.atk + 10;
        monster.combat.SetHp(monster.combat.properties.hpMax, false);
        monster.cell.UpdateUI();
        return monster;
    }
}
