/*
 * Base per-room behaviour. TCRoom calls Initialize once with itself, then calls the enter, exit
 * and per-frame hooks.
 */
using UnityEngine;

public class TCRoomProcess
{
    protected TCRoom m_Room;

    public TCRoomProcess()
    {

    }

	public virtual void Initialize(TCRoom room)
	{
        m_Room = room;
	}
	
	public virtual void OnEnterRoom()
	{
		
	}

	public virtual void OnExitRoom()
	{
		
	}

    public virtual void Update()
    {
		
    }
}
