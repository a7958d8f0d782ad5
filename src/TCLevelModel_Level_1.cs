/*
 * Reacts to the player's death in this level by making a non-boss monster say a line. It picks the
 * talk id from how many non-boss monsters remain, whether a task cell exists, and how many times
 * the player has died so far.
 */
using UnityEngine;
using Game.UI;

public class TCLevelModel_Level_1 : TCLevelModel
{
    private TCMonster m_LastAttackMonster;

    protected int m_PlayerDieCount;
    public TCLevelModel_Level_1(TCLevel level)
        :base(level)
    {
    }

    public override void OnPlayerDie(TCMonster monster)
    {
        m_PlayerDieCount++;
        
        // A null killer falls back to the last monster remembered, so a death with no known source
        // still gets a speaker. A real killer is stored for later deaths.
        if (monster == null)
        {
            monster = m_LastAttackMonster;
        }
        else
        {
            m_LastAttackMonster = monster;
        }

        // Bosses never speak here. A missing speaker falls through to the warning below.
        if (monster != null && monster.monsterConfig.monsterType != TCMonsterConfig.MonsterType.Boss)
        {
            TCActor[] findActor = Singleton<TCActorManager>.Instance.actorList;

            int monsterCount = 0;
            bool taskTarget = false;
            foreach (TCActor actor in findActor)
            {
                // Actors whose config id is in the current level's boss list are skipped, so they
                // count as neither a task nor a monster.
                if (!Singleton<TCChapterManager>.Instance.curChapter.curLevel.bossId.Contains(actor.config.id))
                {
                    if (actor.cell != null && actor.cell.type == TCCell.CellType.Task)
                    {
                        taskTarget = true;
                    }
                    else if (actor.cell != null && actor.cell.type == TCCell.CellType.Monster)
                    {
                        monsterCount++;
                    }
                }
            }

            if (monsterCount > 1)
            {
                // The talk cycles with the death count. The first death gives case 1, the second
                // gives 1028, the third gives the default 1029, and the fourth is case 1 again.
                switch (m_PlayerDieCount % 3)
                {
                    case 1:
                        {
                            if (taskTarget)
                            {
                                monster.OnTalk(1027, true, 12);
                            }
                            else
                            {
                                monster.OnTalk(1029, true, 12);
                            }
                        }
                        break;
                    case 2:
                        monster.OnTalk(1028, true, 12);
                        break;
                    default:
                        monster.OnTalk(1029, true, 12);
                        break;
                }
            }
            else
            {
                // With one or no other monster left, a task cell gives an even random pick between
                // 1027 and 1029, since Range(0, 2) returns 0 or 1.
                if (taskTarget)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        monster.OnTalk(1027, true, 12);
                    }
                    else
                    {
                        monster.OnTalk(1029, true, 12);
                    }
                }
                else
                {
                    monster.OnTalk(1029, true, 12);
                }
            }
        }
        else
        {
            // Logs a warning when there is no monster to speak or the killer is a boss.
            Debug.LogWarning("找不到说话对像的怪物");
        }
    }
}
