/*
 * Uses pillar actor 103151: entering the room while it is ActiveSelect gives the player buff 1436,
 * and leaving removes it.
 */
using UnityEngine;

public class TCRoomProcessLevel_4_Room_1 : TCRoomProcess
{
    private TCPillar m_Pillar;

    public TCRoomProcessLevel_4_Room_1()
    {

    }

    public override void Initialize(TCRoom room)
    {
        base.Initialize(room);
        m_Pillar = Singleton<TCActorManager>.Instance.GetActorByConfigId(103151) as TCPillar;
    }

    public override void OnEnterRoom()
    {
        base.OnEnterRoom();
        
        if (m_Pillar.pillarStatus == TCPillar.PillarStatus.ActiveSelect)
        {
            TCBuffInstance curseBuff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1436);
            Singleton<TCBuffQueue>.Instance.AddPlayerBuff(curseBuff, Singleton<TCPlayerManager>.Instance.player);
        }
    }

	public override void OnExitRoom()
	{
		base.OnExitRoom();
        // Removal runs on every exit, even when entry added nothing.
        Singleton<TCBuffQueue>.Instance.RemovePlayerBuff(1436, true);
	}
}
