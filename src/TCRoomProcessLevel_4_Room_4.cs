/*
 * Uses pillar actor 103160: entering while its status is ActiveSelect gives the player buff 1441,
 * and leaving removes it. The combat action callback has an empty body.
 */
using UnityEngine;

public class TCRoomProcessLevel_4_Room_4 : TCRoomProcess, TCCombat.ICombatAction
{
    private TCPillar m_Pillar;

    public TCRoomProcessLevel_4_Room_4()
    {

    }

    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {

    }

    public override void Initialize(TCRoom room)
    {
        base.Initialize(room);
        m_Pillar = Singleton<TCActorManager>.Instance.GetActorByConfigId(103160) as TCPillar;
    }

    public override void OnEnterRoom()
    {
        base.OnEnterRoom();

        // The pillar status is checked on each entry, so re-entering adds the buff again only
        // while the pillar is still ActiveSelect.
        if (m_Pillar.pillarStatus == TCPillar.PillarStatus.ActiveSelect)
        {
            TCBuffInstance curseBuff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1441);
            Singleton<TCBuffQueue>.Instance.AddPlayerBuff(curseBuff, Singleton<TCPlayerManager>.Instance.player);
        }
    }

    public override void OnExitRoom()
    {
        base.OnExitRoom();
        // Removal runs on every exit, whether or not entry added the buff.
        Singleton<TCBuffQueue>.Instance.RemovePlayerBuff(1441, true);
    }
}
