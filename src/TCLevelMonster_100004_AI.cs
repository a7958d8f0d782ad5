/*
 * Drives a stage monster's dialogue through talk ids. First activation plays 1022, and clicks by a
 * player below level 3 play 1024 when the monster is not already talking. Once both linked task
 * actors (config ids 100001 and 100002) have finished, it plays 1023, and on death it plays 1025.
 * Initialize must run before task finishes or clicks are received.
 */
using UnityEngine;

//关卡魔神(100004)AI
public class TCLevelMonster_100004_AI : TCMonsterAI, TCActor.IActorAction
{
    enum Status
    {
        status0 = 0,
        status1 = 1,
        status2 = 2,
        status3 = 3,
    }

    /// <summary>
    /// Moves from status0 to status1 on the first activation, so the opening talk plays once.
    /// </summary>
    private Status m_Status;
    private TCTask m_Task_1;
    private TCTask m_Task_2;

    public TCLevelMonster_100004_AI(TCMonster monster, string param)
        : base(monster, param)
    {
    }

    public override void SetActive(bool b)
    {
        base.SetActive(b);
        if (b && m_Status == Status.status0)
        {
            m_Status = Status.status1;
            monster.OnTalk(1022, false, 8.0f);
        }
    }

    public override void Initialize()
    {
        m_Task_1 = Singleton<TCActorManager>.Instance.GetActorByConfigId(100001) as TCTask;
        m_Task_2 = Singleton<TCActorManager>.Instance.GetActorByConfigId(100002) as TCTask;

        // A task not found here stays null and already counts as finished in OnActorAction.
        if (m_Task_1 != null)
        {
            m_Task_1.RegisterActionListener(TCActor.ActionType.Finish, this);
        }
        if (m_Task_2 != null)
        {
            m_Task_2.RegisterActionListener(TCActor.ActionType.Finish, this);
        }

        monster.RegisterActionListener(TCActor.ActionType.Click, this);
    }

    public override void OnMonsterDie()
    {
		monster.OnTalk(1025, true, 6.0f);

        if (m_Task_1 != null)
        {
            // Listeners are removed on death so dead-monster callbacks stop.
            m_Task_1.UnregisterActionListener(this);
        }
        if (m_Task_2 != null)
        {
            m_Task_2.UnregisterActionListener(this);
        }
        
        monster.UnregisterActionListener(this);
    }

    public void OnActorAction(TCActor cell, TCActor.ActionType type)
    {
        // Both Finish and Click are ignored while the AI is inactive.
        if (active && type == TCActor.ActionType.Finish)
        {
            if (cell == m_Task_1)
            {
                // Each finished task is unregistered and nulled, so a repeated Finish from it
                // matches nothing.
                m_Task_1.UnregisterActionListener(this);
                m_Task_1 = null;
            }
            if (cell == m_Task_2)
            {
                m_Task_2.UnregisterActionListener(this);
                m_Task_2 = null;
            }
            // Example: if only task 100002 existed at Initialize, its single Finish makes both
            // references null and triggers 1023.
            if (m_Task_1 == null && m_Task_2 == null)
            {
                monster.OnTalk(1023, true, 8.0f);
            }
        }
        else if (active && type == TCActor.ActionType.Click
            && Singleton<TCPlayerManager>.Instance.player.combat.level < 3
            && monster.IsTalking == false)
        {
            monster.OnTalk(1024, false, 8.0f);
        }
    }

    protected override void _onExcute()
    {
    }
}
