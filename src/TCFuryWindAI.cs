using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Summons one of four sets of six minions every ten rounds, and once, at low health, caps a hit
/// and shields itself with buff 1425.
/// </summary>
public class TCFuryWindAI : TCMonsterAI, TCCombat.ICombatAction
{ 
	protected enum Status
	{
		Status_0=0,
		Status_1=1,
		Status_2=2,
		Status_3=3,
		Status_4=4,
		Status_5=5,
	}
	protected Status m_Status;
    protected bool m_bTriggerStatus5;
	protected int m_temRound;

    /// <summary>
    /// Six spawn cells, matched by index to the six ids of each minion set.
    /// </summary>
    protected List<TCCell> m_CellList = new List<TCCell>();
    protected List<TCMonster> m_MonsterList = new List<TCMonster>();

    /// <summary>
    /// Keys 0–3 are minion sets, picked through CallMonster's status - 1.
    /// </summary>
    private Dictionary<int, List<int>> m_MonsterIdDict = new Dictionary<int, List<int>>();

    public TCFuryWindAI(TCMonster monster, string param)
        : base(monster, param)
    {

    }
    public override void Initialize()
    {
        m_MonsterIdDict.Add(0, new List<int>());
        m_MonsterIdDict[0].Add(103125);
        m_MonsterIdDict[0].Add(103126);
        m_MonsterIdDict[0].Add(103127);
        m_MonsterIdDict[0].Add(103128);
        m_MonsterIdDict[0].Add(103129);
        m_MonsterIdDict[0].Add(103130);

        m_MonsterIdDict.Add(1, new List<int>());
        m_MonsterIdDict[1].Add(103131);
        m_MonsterIdDict[1].Add(103132);
        m_MonsterIdDict[1].Add(103133);
        m_MonsterIdDict[1].Add(103134);
        m_MonsterIdDict[1].Add(103135);
        m_MonsterIdDict[1].Add(103136);

        m_MonsterIdDict.Add(2, new List<int>());
        m_MonsterIdDict[2].Add(103137);
        m_MonsterIdDict[2].Add(103138);
        m_MonsterIdDict[2].Add(103139);
        m_MonsterIdDict[2].Add(103140);
        m_MonsterIdDict[2].Add(103141);
        m_MonsterIdDict[2].Add(103142);

        m_MonsterIdDict.Add(3, new List<int>());
        m_MonsterIdDict[3].Add(103143);
        m_MonsterIdDict[3].Add(103144);
        m_MonsterIdDict[3].Add(103145);
        m_MonsterIdDict[3].Add(103146);
        m_MonsterIdDict[3].Add(103147);
        m_MonsterIdDict[3].Add(103148);



        TCCell cell = TCChapterManager.Instance.curChapter.curLevel.GetCell(103094, false);
        m_CellList.Add(cell);
        cell = TCChapterManager.Instance.curChapter.curLevel.GetCell(103101, false);
        m_CellList.Add(cell);
        cell = TCChapterManager.Instance.curChapter.curLevel.GetCell(103106, false);
        m_CellList.Add(cell);
        cell = TCChapterManager.Instance.curChapter.curLevel.GetCell(103109, false);
        m_CellList.Add(cell);
        cell = TCChapterManager.Instance.curChapter.curLevel.GetCell(103116, false);
        m_CellList.Add(cell);
        cell = TCChapterManager.Instance.curChapter.curLevel.GetCell(103098, false);
        m_CellList.Add(cell);

        monster.combat.RegisterActionListener(TCCombat.CombatAction.Round, this);
        monster.combat.damageFixed += DamageFixedDelegate;
    }

    public override void OnMonsterDie()
    {
	}

    /// <summary>
    /// Attached in Initialize. A hit that would leave 5% of max health or less is cut so health
    /// ends at exactly 5%; the delegate then removes itself so this happens once.
    /// </summary>
    public void DamageFixedDelegate(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage)
    {
        if (!m_bTriggerStatus5)
        {
            if (monster.hp - value <= monster.combat.hpMax * 0.05f)
            {
                monster.combat.damageFixed -= DamageFixedDelegate;

                // Example: max 1000, hp 80, hit 100 gives 80-1000*0.05 = 30, so health ends at 50.
                damage = monster.hp - monster.combat.hpMax * 0.05f;
                TCBuffInstance buffInst = TCBuffManager.Instance.CreateBuffInstance(1425);
                TCBuffQueue.Instance.AddMonsterBuff(monster, buffInst);
                m_Status = Status.Status_5;
                m_bTriggerStatus5 = true;
                return;
            }
        }
        damage = value;
    }
    protected override void _onExcute ()
	{
	}
    private void ResetStatus()
    {
        m_bTriggerStatus5 = false;
        m_temRound = 0;
        monster.combat.damageFixed += DamageFixedDelegate;
        ClearAllMonster();
    }
    private void ClearAllMonster()
    {
        foreach (TCMonster monster in m_MonsterList)
        {
            if (monster != null)
            {
                monster.combat.UnregisterActionListener(this);
                TCActorManager.Instance.DestroyActor(monster);
            }
        }
        m_MonsterList.Clear();
    }
    /// <summary>
    /// Removes the current wave before spawning, so at most one wave exists. Status_1..Status_4 map
    /// to sets 0..3.
    /// </summary>
    private void CallMonster(Status status)
    {
        ClearAllMonster();
        int index = (int)status - 1;
        // Assumes every set has exactly six ids and there are six cells.
        for (int i = 0; i < 6; i++)
        {
            int id = m_MonsterIdDict[index][i];
            TCMonster monster = TCActorManager.Instance.CreateActor(id, TCCell.CellType.Monster) as TCMonster;
            if (monster != null)
            {
                m_CellList[i].AttachActor(monster);
                monster.Initialize(true, true);
                m_MonsterList.Add(monster);
                monster.combat.RegisterActionListener(TCCombat.CombatAction.Die, this);
            }
        }
    }
    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        if (action == TCCombat.CombatAction.Die)
        {
            TCCombatMonster cs = actor as TCCombatMonster;
            if (cs != null)
            {
                // Dead minions are dropped so ClearAllMonster does not destroy them again.
                m_MonsterList.Remove(cs.monster);
                cs.UnregisterActionListener(this);
            }
        }
        else if (action == TCCombat.CombatAction.Round)
        {
            if (actor == monster.combat)
            {
                if (m_Status == Status.Status_0)
                {
                    // In Status_0 only round 10 spawns; the wave's status then calls the next
                    // wave every ten rounds.
                    if (monster.combat.round == 10)
                    {

                        int id = Random.Range(1, 5);
                        CallMonster((Status)id);
                        m_Status = (Status)id;
                    }
                }
                else if (m_Status != Status.Status_5)
                {
                    if (monster.combat.round%10==0)
                    {

                        int id = Random.Range(1, 5);
                        CallMonster((Status)id);
                    }
                }
                else if (m_Status == Status.Status_5 && m_bTriggerStatus5 && TCBuffQueue.Instance.GetMonsterBuff(monster, 1425) == null)
                {
                    m_temRound++;
                    if(m_temRound%10==0)
                    {
                        int id = Random.Range(1, 5);
                        CallMonster((Status)id);
                    }
                }
            }
        }
    }
}
