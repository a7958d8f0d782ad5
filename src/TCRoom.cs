/*
 * A room is one screen of a level: a hidden GameObject that owns a list of cells and an optional
 * room process found by class name. CreateRoom builds it inactive. EnterRoom sizes the shared
 * level content, shows and centers the room, brings it to the front and restores its scroll.
 * ExitRoom does the reverse and saves the scroll. Each step and each frame is forwarded to the
 * process when one exists, so per-room behaviour lives in TCRoomProcess subclasses.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Game.UI;

public class TCRoom : MonoBehaviour
{
	private TCRoomProcess m_RoomRrocess;
	private TCShake m_Shake;

    /// <summary>
    /// Reads and writes the flag on the TCShake component added in CreateRoom. A room not made by
    /// CreateRoom has no shake component.
    /// </summary>
    public bool bShake
    {
        set { m_Shake.isshakeCamera = value; }
        get { return m_Shake.isshakeCamera; }
    }

    protected TCLevel m_Level;
    protected int m_Id;

    public Vector2 roomSize;

	private List<TCCell> m_CellList = new List<TCCell>();

    protected Vector2 m_ScrollPosition;

    public static TCRoom CreateRoom(TCLevel level, int id)
    {
        GameObject roomObj = new GameObject();
        roomObj.name = "Room_" + id;

        TCRoom tcRoom = roomObj.AddComponent<TCRoom>();
        tcRoom.m_Id = id;
        tcRoom.m_Level = level;
        
        // Rooms start hidden and only appear when EnterRoom runs.
        roomObj.SetActive(false);

        // For level id 4 and room 1, the name is "TCRoomProcessLevel_4_Room_1". If no type has
        // that name, GetType returns null and the room has no process.
        string className = "TCRoomProcessLevel_" + level.id + "_Room_" + id;
        Type t = Type.GetType(className);
        if (t != null)
        {
            tcRoom.m_RoomRrocess = Activator.CreateInstance(t) as TCRoomProcess;
        }

        tcRoom.m_Shake = tcRoom.gameObject.AddComponent<TCShake>();
        tcRoom.m_Shake.SetShakeData(0.2f, 10f);

        // Seeds the saved scroll with the content's current position, so the first EnterRoom keeps
        // the view where it was.
        tcRoom.m_ScrollPosition = level.levelContent.scrollRect.normalizedPosition;

        return tcRoom;
    }

    public int id
    {
        get { return m_Id; }
    }

    protected UILevelContent m_LevelContent
    {
        get { return m_Level.levelContent; }
    }

    /// <summary>
    /// Room id 0 is treated as the level's main room.
    /// </summary>
    public bool isMainRoom 
    { 
        get{ return m_Id == 0; }
    }

    public List<TCCell> cellList
    {
        get { return m_CellList; }
    }

    public void Initialize()
    {
        if (m_RoomRrocess != null)
        {
            m_RoomRrocess.Initialize(this);
        }
    }

    public void AddCell(TCCell cell)
    {
		if (cell != null)
		{
            cell.position = new Vector2(cell.position.x, cell.position.y);
            m_CellList.Add(cell);
			cell.transform.SetParent(this.transform, false);
        }
    }
    
	public bool RemoveCell(TCCell cell)
	{
        if (cell != null)
        {
            // Returns false if the cell was not in the list.
            return m_CellList.Remove(cell);
        }

        return false;
    }

    /// <summary>
    /// Linear search that returns the first cell with a matching id, or null when none matches.
    /// </summary>
    public TCCell GetCell(int cellId)
    {
        foreach (TCCell cell in m_CellList)
        {
            if (cell != null && cell.id == cellId)
            {
                return cell;
            }
        }

        return null;
    }

    /// <summary>
    /// Only empties the list. The cell GameObjects stay parented to the room.
    /// </summary>
    public void Clear()
    {
        m_CellList.Clear();
    }

    public void EnterRoom()
    {
        // The content is resized first, because the centering below reads its resulting size.
        m_LevelContent.SetSize(roomSize.x, roomSize.y);

        gameObject.SetActive(true);

        Vector2 localPos = new Vector2();

        float height = m_LevelContent.rectTransform.sizeDelta.y;
        float width = m_LevelContent.rectTransform.sizeDelta.x;

        // A room smaller than the content is centered. For content 1000 high and a room 600 high,
        // y = -(500 - 300) = -200. For content 1200 wide and a room 800 wide, x = 200.
        if (height > roomSize.y)
        {
            localPos.y = (height * 0.5f - roomSize.y * 0.5f) * -1;
        }

        if (width > roomSize.x)
        {
            localPos.x = width * 0.5f - roomSize.x * 0.5f;
        }

        transform.localPosition = localPos;

        UIThrowImageMng.instance.ClearAllItem();
        Game.UI.UITalkBubble.CloseAllTalkBubles();

        // Moving the room to the last sibling draws it above the other rooms; ExitRoom sends rooms
        // to index 0.
        transform.SetSiblingIndex(transform.parent.childCount - 1);

        if (m_RoomRrocess != null)
        {
            m_RoomRrocess.OnEnterRoom();
        }

        // Scroll is restored last, after the resize and the process hook have run.
        m_LevelContent.scrollRect.normalizedPosition = m_ScrollPosition;
    }

    /// <summary>
    /// Sends the room to the back, hides it and saves its scroll position so it can be restored on
    /// the next entry.
    /// </summary>
    public void ExitRoom()
    {
        transform.SetSiblingIndex(0);
        gameObject.SetActive(false);

        m_ScrollPosition = m_LevelContent.scrollRect.normalizedPosition;

        if (m_RoomRrocess != null)
        {
            m_RoomRrocess.OnExitRoom();
        }
    }

    /// <summary>
    /// Unity calls Update only while the room is active, so the process ticks only between
    /// EnterRoom and ExitRoom.
    /// </summary>
    void Update()
    {
        if (m_RoomRrocess != null)
        {
            m_RoomRrocess.Update();
        }
    }

}
