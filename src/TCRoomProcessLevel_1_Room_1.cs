/*
 * Runs room 1 of level 1. It finds the monster with config id 100041, takes its
 * TCFingerGuessingGameAI, and tells that AI when the player enters or leaves the room, until the
 * monster dies.
 */
using UnityEngine;

public class TCRoomProcessLevel_1_Room_1 : TCRoomProcess, TCCombat.ICombatAction
{
    protected TCFingerGuessingGameAI m_SnakeAI;

    public TCRoomProcessLevel_1_Room_1()
    {

    }

    /// <summary>
    /// Only Die is registered, so this runs on the monster's death. It stops listening and drops
    /// the AI, which ends the enter and exit notifications.
    /// </summary>
    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        m_SnakeAI.monster.combat.UnregisterActionListener(this);
        m_SnakeAI = null;
    }

    public override void Initialize(TCRoom room)
    {
        base.Initialize(room);
        TCMonster findMonster = Singleton<TCActorManager>.Instance.GetActorByConfigId(100041) as TCMonster;
        findMonster.combat.RegisterActionListener(TCCombat.CombatAction.Die, this);

        m_SnakeAI = findMonster.GetAI<TCFingerGuessingGameAI>();
    }

    public override void OnEnterRoom()
    {
        base.OnEnterRoom();
        if (m_SnakeAI != null)
        {
            m_SnakeAI.PlayerEnterRoom();
        }
    }

    public override void OnExitRoom()
    {
        base.OnExitRoom();
        if (m_SnakeAI != null)
        {
            m_SnakeAI.PlayerExitRoom();
        }
    }

    public override void Update()
    {
        base.Update();
    }
}
