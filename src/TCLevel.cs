/*
 * Represents one playable level of a chapter. It reads its settings from a level XML document and
 * tracks its unlock and selection status for the chapter screen. It loads one randomly chosen
 * layout into rooms of cells with attached actors, and it decides completion when boss monsters
 * die. A level is created through one of the two static factories. LoadLevelData then builds
 * rooms, cells and actors, optionally mirrored. Initalize prepares those actors, registers this
 * object as a listener on the bosses and initializes the rooms, and ClearLevel tears everything
 * down again. When boss deaths satisfy the finish type, OnActorAction opens the statistics window,
 * whose callbacks hand control back to the current chapter.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Game.UI;
/// <summary>
/// Implements TCActor.IActorAction so that bosses registered in Initalize can call OnActorAction on
/// this level.
/// </summary>
public class TCLevel : TCActor.IActorAction
{
    /// <summary>
    /// The integer values match the defaultStatus attribute in the level XML; Unlock, Select and
    /// CancelSelect move between them.
    /// </summary>
    public enum LevelStatus
    {
        Unavailable = 0,
        Available = 1,
        Select = 2,
    }

    /// <summary>
    /// And needs every boss down before the level completes, while Or completes on the first boss
    /// death. It is stored in the XML as its integer value and defaults to And.
    /// </summary>
    public enum FinishType
    {
        And = 0,
        Or = 1,
    }

    public TCRoom mainRoom { get { return m_MainRoom; } }
    public TCRoom curRoom { get { return m_CurRoom; } }
    public bool isLoading { get { return m_isLoading; } }
    public bool completed { get { return m_Completed; }}
    public TCLevelModel levelModel { get { return m_LevelModel; } }
    public LevelStatus status { get { return m_Status; } }
    public UILevelCell levelCell { get { return m_LevelCell; } }
    public string levelName { get { return m_LevelName; } }
    public int levelCurIndex { get { return m_LevelCurIndex; } }
    public int id { get { return m_Id; } }

    public UILevelContent levelContent { get { return m_LevelContent; } }
    public int weight { get { return m_Weight; } }
    public string nextLevelName { get { return m_NextLevelName; } }
    public List<int> bossId { get { return m_BossId; } }

    /// <summary>
    /// Gets the numeric id by stripping "level_" from the name, so "level_3" gives 3; any other
    /// extra text makes int.Parse throw. Only ids 1 to 4 get a level model, and any other id leaves
    /// m_LevelModel null, which Initalize checks for.
    /// </summary>
    private TCLevel(string name ,TCChapter chapter, UILevelContent content)
    {
        m_Chapter = chapter;
        m_LevelContent = content;
        m_LevelName = name;
        m_Id = int.Parse(name.Replace("level_", string.Empty));
        switch (m_Id)
        {
            case 1:
                m_LevelModel = new TCLevelModel_Level_1(this);
                break;
            case 2:
                m_LevelModel = new TCLevelModel_Level_2(this);
                break;
            case 3:
                m_LevelModel = new TCLevelModel_Level_3(this);
                break;
            case 4:
                m_LevelModel = new TCLevelModel_Level_4(this);
                break;
            default:
                break;
        }
        // This is only a starting value; LoadConfig overwrites it from the XML's defaultStatus.
        m_Status = LevelStatus.Unavailable;
    }

    /// <summary>
    /// Builds the level like CreateLevelFromConfigFile, then applies save progress: a level whose
    /// id is at most levelId and whose status is not Available becomes Available. For example,
    /// levelId 3 makes level_2 Available even if its XML says Unavailable, while level_5 keeps its
    /// configured status. A Select status at or below levelId is also reset to Available.
    /// </summary>
    public static TCLevel CreateLevelFromSaveData(string name,TCChapter chapter, UILevelContent content, int levelId, List<int> levelIndexList)
    {
        if ((levelIndexList != null) && (levelIndexList.Count > 0))
        {
            // Only the first layout index is read here, for the level-wide attributes; the layout
            // actually played is picked later in LoadLevelData.
            XmlDocument document = TCLevelEditor.LoadLevelXml(chapter.id, name, levelIndexList[0]);
            if (document == null)
            {
                return null;
            }
            TCLevel level = new TCLevel(name,chapter, content);
            foreach (int num in levelIndexList)
            {
                level.m_IndexList.Add(num);
            }
            level.LoadConfig(document);
            if ((level.status != LevelStatus.Available) && (level.id <= levelId))
            {
                level.m_Status = LevelStatus.Available;
            }
            return level;
        }
        return null;
    }

    /// <summary>
    /// Returns null when there are no layout indices or the document is null. Otherwise it returns
    /// a level with every index recorded, the configuration applied and the status taken straight
    /// from the XML.
    /// </summary>
    public static TCLevel CreateLevelFromConfigFile(string name, TCChapter chapter, UILevelContent content, List<int> levelIndexList)
    {
        if ((levelIndexList != null) && (levelIndexList.Count > 0))
        {
            XmlDocument document = TCLevelEditor.LoadLevelXml(chapter.id, name, levelIndexList[0]);
            if (document == null)
            {
                return null;
            }
            TCLevel level = new TCLevel(name, chapter, content);
            foreach (int num in levelIndexList)
            {
                level.m_IndexList.Add(num);
            }
            level.LoadConfig(document);
            return level;
        }
        return null;
    }

    /// <summary>
    /// defaultStatus is required, and int.Parse throws when it is missing. weight falls back to 10
    /// and finishType to And when absent or not an integer. Boss ids come from every id child of
    /// every Boss child of the root.
    /// </summary>
    private void LoadConfig(XmlDocument xmldoc)
    {
        XmlElement documentElement = xmldoc.DocumentElement;
        m_Status = (LevelStatus)int.Parse(documentElement.GetAttribute("defaultStatus"));
        if (!int.TryParse(documentElement.GetAttribute("weight"), out m_Weight))
        {
            m_Weight = 10;
        }
        int outVal = 0;
        if (!int.TryParse(documentElement.GetAttribute("finishType"), out outVal))
        {
            m_finishType = FinishType.And;
        }
        else
        {
            m_finishType = (FinishType)outVal;
        }
        // Cleared first so that loading the configuration again does not pile up duplicate ids.
        m_BossId.Clear();
        foreach (XmlElement element2 in documentElement.ChildNodes)
        {
            if (element2.Name == "Boss")
            {
                foreach (XmlElement element3 in element2.ChildNodes)
                {
                    if (element3.Name == "id")
                    {
                        m_BossId.Add(int.Parse(element3.InnerText));
                    }
                }
            }
        }
        // The next level name is the id plus one, so level 7 gives "level_8", while level 8 gets
        // an empty name. OnActorAction looks this name up in the current chapter to decide whether
        // to offer the next-level callback.
        if (id != 8)
        {
            m_NextLevelName = "level_" + (id + 1);
        }
        else
        {
            m_NextLevelName = string.Empty;
        }
    }

    /// <summary>
    /// Coroutine that yields once per actor, spreading actor setup over frames. It needs the actors
    /// that LoadLevelData created. Bosses are picked from the actor manager's list by matching
    /// config ids against m_BossId. At the end it clears the m_isLoading flag that LoadLevelData
    /// set.
    /// </summary>
    public IEnumerator Initalize()
    {
        m_Completed = false;
        TCCellAudioSource.Reset();
        TCActorItemAudioSource.Reset();
        TCActorClickAudioSource.Reset();
        TCMonsterBuffAudioSource.Reset();
        TCCellAudioSource.Reset();
        TCCellAudioSource.Reset();
        foreach (TCActor actor in Singleton<TCActorManager>.Instance.actorList)
        {
            if (m_BossId.Contains(actor.config.id))
            {
                m_BossList.Add(actor as TCMonster);
            }
            actor.Initialize(false, false);
            yield return 0;
        }

        foreach (TCMonster boss in m_BossList)
        {
            // Registering for ActionType.Invalid routes boss events into OnActorAction, which
            // reacts only to that type.
            boss.RegisterActionListener(TCActor.ActionType.Invalid, this);
        }

        if (m_LevelModel != null)
        {
            m_LevelModel.OnLevelInit();
        }

        // The main room is kept out of m_RoomList, so it is initialized here only when it is the
        // current room.
        if (m_CurRoom != null)
        {
            m_CurRoom.Initialize();
        }

        foreach (TCRoom room in m_RoomList)
        {
            room.Initialize();
        }

        m_isLoading = false;
    }

    /// <summary>
    /// Unlock, Select, CancelSelect and MissionComplete all call into this cell, so it must be set
    /// before any of them runs.
    /// </summary>
    public void SetLevelCell(UILevelCell cell)
    {
        m_LevelCell = cell;
    }

    /// <summary>
    /// The content is fully cleared before the status becomes Select and the save runs; the cell is
    /// notified last.
    /// </summary>
    public IEnumerator MissionComplete()
    {
        yield return ClearLevel();
        m_Status = LevelStatus.Select;
        Singleton<TCSaveLoadManager>.Instance.Save();
        m_LevelCell.OnMissionComplete();
    }

    /// <summary>
    /// Only Unavailable becomes Available; any other status is left alone and the cell is not
    /// refreshed.
    /// </summary>
    public void Unlock()
    {
        if (m_Status == LevelStatus.Unavailable)
        {
            m_Status = LevelStatus.Available;
            m_LevelCell.UpdateStatus();
        }
    }
    
    /// <summary>
    /// Any unlocked level, whether Available or already Select, becomes Select.
    /// </summary>
    public void Select()
    {
        if (m_Status != LevelStatus.Unavailable)
        {
            m_Status = LevelStatus.Select;
            m_LevelCell.UpdateStatus();
        }
    }

    /// <summary>
    /// Only Select reverts to Available.
    /// </summary>
    public void CancelSelect()
    {
        if (m_Status == LevelStatus.Select)
        {
            m_Status = LevelStatus.Available;
            m_LevelCell.UpdateStatus();
        }
    }

    /// <summary>
    /// Coroutine that undoes LoadLevelData and Initalize. It destroys all actors, detaches from the
    /// bosses, closes the content, clears the rooms, then resets buffs, items and players.
    /// m_isLoading stays true for the whole teardown. A loaded main room is required because it is
    /// dereferenced.
    /// </summary>
    public IEnumerator ClearLevel()
    {
        m_isLoading = true;
        Singleton<UIManager>.Instance.GetUI<UIThrowImageMng>().ResetImage();
        yield return Singleton<TCActorManager>.Instance.DestroyAllActor();
        foreach (TCMonster monster in m_BossList)
        {
            // Stops the bosses from calling OnActorAction on this level once it is torn down.
            monster.UnregisterActionListener(this);
        }
        m_BossList.Clear();
        m_LevelContent.Clear();
        m_LevelContent.Close();
        m_MainRoom.Clear();
        m_MainRoom = null;
        foreach (TCRoom room in m_RoomList)
        {
            room.Clear();
        }
        // Emptied so that the next LoadLevelData, which only appends rooms, starts from none.
        m_RoomList.Clear();
        Singleton<TCBuffQueue>.Instance.ClearAllMonsterBuff();
        Singleton<TCBuffQueue>.Instance.ClearPlayerBuff(false, true);
        yield return Singleton<TCItemQueue>.Instance.Resume();
        Singleton<TCPlayerManager>.Instance.Reset();
        m_isLoading = false;
    }

    /// <summary>
    /// A null cell is ignored. A null room means the current room, which then must exist.
    /// </summary>
    public void AddCell(TCCell cell ,TCRoom room = null)
    {
        if (cell != null)
        {
            if (room == null)
                m_CurRoom.AddCell(cell);
            else
                room.AddCell(cell);
        }
    }

    /// <summary>
    /// Tries the main room first, then each other room, and returns the room the cell was removed
    /// from. It returns null when the cell is null or no room held it. A loaded main room is
    /// required.
    /// </summary>
    public TCRoom RemoveCell(TCCell cell)
    {
        if (cell != null)
        {
            if (m_MainRoom.RemoveCell(cell))
                return m_MainRoom;
            foreach (TCRoom room in m_RoomList)
            {
                if (room.RemoveCell(cell))
                    return room;
            }
        }
        return null;
    }

    /// <summary>
    /// With bCurRoom set, only the current room is searched. Otherwise the current room is tried
    /// first, then each room in m_RoomList in order, returning the first match or null.
    /// </summary>
    public TCCell GetCell(int cellId, bool bCurRoom = false)
    {
        if (bCurRoom)
        {
            if (m_CurRoom != null)
                return m_CurRoom.GetCell(cellId);
            return null;
        }
        TCCell cell = null;
        if (m_CurRoom != null)
        {
            cell = m_CurRoom.GetCell(cellId);
        }

        if (cell == null)
        {
            foreach (TCRoom room in m_RoomList)
            {
                cell = room.GetCell(cellId);
                if (cell != null)
                {
                    break;
                }
            }
        }
        return cell;
    }

    /// <summary>
    /// Joins the current room's cells with those of every room in m_RoomList; a null current room
    /// adds nothing.
    /// </summary>
    public List<TCCell> GetAllCells()
    {
        List<TCCell> cells = new List<TCCell>();
        cells.AddRange(GetAllCellsInRoom(m_CurRoom));
        foreach (TCRoom room in m_RoomList)
        {
            cells.AddRange(GetAllCellsInRoom(room));
        }
        return cells;
    }

    /// <summary>
    /// A null room yields an empty list instead of null, so callers can add or iterate without
    /// checking.
    /// </summary>
    public List<TCCell> GetAllCellsInRoom(TCRoom room)
    {
        if (room != null)
        {
            return room.cellList;
        }
        return new List<TCCell>();
    }

    /// <summary>
    /// Does nothing when the requested room is already current. With bAnimation the switch is
    /// handed to the level content's animation; otherwise SwitchRoom runs at once. Id 0 is the main
    /// room.
    /// </summary>
    public void EnterRoom(int id = 0, bool bAnimation = false)
    {
        if ((m_CurRoom != null) && (m_CurRoom.id == id))
        {
            return;
        }
        if (bAnimation)
        {
            m_LevelContent.EnterRoomAnimation(id);
        }
        else
        {
            SwitchRoom(id);
        }
    }

    /// <summary>
    /// Id 0 picks the main room, and any other id is looked up in m_RoomList. The old room is
    /// exited before the new one is entered. An id that matches no room leaves the current room as
    /// it is, and nothing is exited.
    /// </summary>
    public void SwitchRoom(int id)
    {
        int num = id;
        if (num == 0)
        {
            if (m_CurRoom != null)
            {
                m_CurRoom.ExitRoom();
            }
            m_CurRoom = m_MainRoom;
            m_MainRoom.EnterRoom();
        }
        else
        {
            foreach (TCRoom room in m_RoomList)
            {
                if (room.id == id)
                {
                    if (m_CurRoom != null)
                    {
                        m_CurRoom.ExitRoom();
                    }
                    m_CurRoom = room;
                    m_CurRoom.EnterRoom();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Coroutine that builds one layout and yields once per cell. It picks a random entry of
    /// m_IndexList; integer Random.Range excludes the upper bound, so each index can come up. Each
    /// mirror flag gets a 50% chance. It then reads that layout's rooms and cells, creates actors
    /// and enters the main room. It needs a non-empty m_IndexList and, when reloading, a prior
    /// ClearLevel, because rooms are appended.
    /// </summary>
    public IEnumerator LoadLevelData()
    {
        int index = UnityEngine.Random.Range(0, m_IndexList.Count);
        m_LevelCurIndex = m_IndexList[index];
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            m_bHorizontal = false;
        }
        else
        {
            m_bHorizontal = true;
        }
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            m_bVertical = false;
        }
        else
        {
            m_bVertical = true;
        }

        m_isLoading = true;
        TCTask.allTask.Clear();
        XmlElement roomNode = null;
        XmlDocument xmldoc = TCLevelEditor.LoadLevelXml(m_Chapter.id, m_LevelName, levelCurIndex);
        roomNode = xmldoc.DocumentElement;
        foreach (XmlElement roomData in roomNode.ChildNodes)
        {
            if (roomData.Name == "Room")
            {
                string roomId = roomData.GetAttribute("roomId");
                string w = roomData.GetAttribute("width");
                // The height attribute is spelled "heigth", the same as the editor's SaveCell
                // writes it.
                string h = roomData.GetAttribute("heigth");
                TCRoom room = TCRoom.CreateRoom(this, int.Parse(roomId));
                room.roomSize = new UnityEngine.Vector2(float.Parse(w), float.Parse(h));
                if (room.isMainRoom)
                {
                    m_MainRoom = room;
                }
                else
                {
                    m_RoomList.Add(room);
                }
                foreach (XmlElement cellNode in roomData.ChildNodes)
                {
                    if (cellNode.Name != "Cell")
                    {
                        continue;
                    }
                    // Any child that is missing or fails to parse leaves its value at these
                    // defaults: actor 0, Empty type, zero size and zero position.
                    int actorId = 0;
                    TCCell.CellType type = TCCell.CellType.Empty;
                    int width = 0;
                    int height = 0;
                    int x = 0;
                    int y = 0;
                    foreach (XmlElement element in cellNode.ChildNodes)
                    {
                        try
                        {
                            if (element.Name == "actorId")
                            {
                                actorId = int.Parse(element.InnerText);
                            }
                            else if (element.Name == "type")
                            {
                                type = (TCCell.CellType)Enum.Parse(typeof(TCCell.CellType), element.InnerText);
                            }
                            else if (element.Name == "width")
                            {
                                width = int.Parse(element.InnerText);
                            }
                            else if (element.Name == "height")
                            {
                                height = int.Parse(element.InnerText);
                            }
                            else if (element.Name == "x")
                            {
                                x = int.Parse(element.InnerText);
                            }
                            else if (element.Name == "y")
                            {
                                y = int.Parse(element.InnerText);
                            }
                            else
                            {
                                // Unknown child elements are logged and ignored, and the cell is
                                // still built from the rest.
                                Debug.LogError("加载格子出错" + element.Name);
                                continue;
                            }
                        }
                        catch (Exception exception)
                        {
                            // A parse failure is logged and leaves that value at its default, so
                            // one bad field does not stop the level loading.
                            Debug.LogError("加载格子出错 " + actorId + "  " + exception.Message);
                        }
                    }

                    TCCell cell = TCCell.CreateCell(type);
                    cell.width = width;
                    cell.height = height;
                    cell.position = new UnityEngine.Vector2((float)x, (float)y);
                    cell.actorId = actorId;
                    // Mirroring happens before the cell is added, so the room receives the final
                    // position.
                    TransformCellPosition(cell, room.roomSize);
                    room.AddCell(cell);
                    // The actor is built from the cell's actor id and type. A null result is
                    // logged, and the cell stays without an actor.
                    TCActor actor = Singleton<TCActorManager>.Instance.CreateActor(cell.actorId, cell.type);
                    if (actor != null)
                    {
                        cell.AttachActor(actor);
                    }
                    else
                    {
                        Debug.LogError("加载格子数据出错：" + cell.name);
                    }

                    yield return 0;
                }
                m_LevelContent.AddRoom(room);
            }
        }
        m_LevelContent.SetLevel(this);
        // Enters the main room directly, without animation, after every room has been added to the
        // level content.
        EnterRoom(0, false);
        Debug.Log("加载成功：" + m_LevelName);
    }

    /// <summary>
    /// Called by registered bosses; only an Invalid action from a boss that is no longer alive
    /// counts. With FinishType.Or that death completes the level. With And, every boss in
    /// m_BossList must be neither alive nor feigning death. On completion every boss listener is
    /// removed, so completion fires once, then the music stops and the statistics window opens.
    /// </summary>
    public void OnActorAction(TCActor cell, TCActor.ActionType type)
    {
        if (type == TCActor.ActionType.Invalid)
        {
            if (!(cell as TCMonster).alive)
            {
                bool bAllDead = true;
                if (m_finishType == FinishType.And)
                {
                    foreach (TCMonster monter2 in m_BossList)
                    {
                        // A boss blocks completion while it is alive or feigning death.
                        if (monter2.alive || monter2.feignDeath)
                        {
                            bAllDead = false;
                        }
                    }
                }
                if (bAllDead)
                {
                    foreach (TCMonster monter3 in m_BossList)
                    {
                        monter3.UnregisterActionListener(this);
                    }
                    TCBmgAudioSource.instatnce.Stop();
                    m_Completed = true;
                    TCPlayerAudioSource.instatnce.MissionCompleted();
                    var nextLevel = Singleton<TCChapterManager>.Instance.curChapter.GetLevelByName(nextLevelName);
                    if (nextLevel != null)
                    {
                        // When the chapter has a level under nextLevelName, the window gets both
                        // callbacks; otherwise it gets only the return-to-chapter callback.
                        Singleton<UIManager>.Instance.OpenUI<UIStatisticsWnd>(new UIStatisticsWnd.CallBackDelegate(LevelCompleteNextLevel), new UIStatisticsWnd.CallBackDelegate(LevelCompleteReturnToChapter), null);
                    }
                    else
                    {
                        Singleton<UIManager>.Instance.OpenUI<UIStatisticsWnd>(null, new UIStatisticsWnd.CallBackDelegate(LevelCompleteReturnToChapter), null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Statistics window callback that moves on to the next level through the current chapter.
    /// </summary>
    private void LevelCompleteNextLevel()
    {
        Singleton<TCChapterManager>.Instance.curChapter.LevelCompleteAndEnterNextlevel();
    }

    /// <summary>
    /// Statistics window callback that goes back to the chapter screen through the current chapter.
    /// </summary>
    private void LevelCompleteReturnToChapter()
    {
        Singleton<TCChapterManager>.Instance.curChapter.LevelCompleteAndReturnToChapter();
    }

    public bool bHorizontal { get { return m_bHorizontal; } }

    public bool bVertical { get { return m_bVertical; } }

    /// <summary>
    /// Mirrors a cell inside its room by the flags LoadLevelData picked, keeping its size, and both
    /// flips may apply. Horizontally x becomes roomSize.x - x - width, so in an 800-wide room a
    /// cell at x 100 with width 200 moves to 500. Vertically y becomes -roomSize.y - y + height,
    /// which fits y running from 0 down to -roomSize.y: in a 600-high room, y -100 with height 200
    /// gives -300.
    /// </summary>
    private void TransformCellPosition(TCCell cell, UnityEngine.Vector2 roomSize)
    {
        if (bHorizontal)
        {
            Vector2 origin = cell.position;
            Vector2 archonyPosition = new Vector2();
            archonyPosition.x = roomSize.x - origin.x - cell.width;
            archonyPosition.y = origin.y;
            cell.position = archonyPosition;
        }
        if (bVertical)
        {
            Vector2 origin = cell.position;
            Vector2 archonyPosition = new Vector2();
            archonyPosition.x = origin.x;
            archonyPosition.y = -roomSize.y - origin.y + cell.height;
            cell.position = archonyPosition;
        }
    }

    private TCRoom m_MainRoom;
    /// <summary>
    /// Rooms other than the main room, in the order they appear in the XML.
    /// </summary>
    private List<TCRoom> m_RoomList = new List<TCRoom>();
    protected TCRoom m_CurRoom;
    protected bool m_isLoading;
    protected bool m_Completed;
    private TCLevelModel m_LevelModel;
    protected LevelStatus m_Status;
    protected UILevelCell m_LevelCell;
    protected TCChapter m_Chapter;

    protected string m_LevelName;
    protected int m_LevelCurIndex;
    /// <summary>
    /// Every layout index available for this level; m_LevelCurIndex holds the one LoadLevelData
    /// picked.
    /// </summary>
    private List<int> m_IndexList = new List<int>();
    protected int m_Id;
    protected UILevelContent m_LevelContent;
    protected int m_Weight;
    protected string m_NextLevelName;
    /// <summary>
    /// Boss config ids from the XML; m_BossList holds the matching monsters found by Initalize and
    /// is emptied by ClearLevel.
    /// </summary>
    protected List<int> m_BossId = new List<int>();
    protected List<TCMonster> m_BossList = new List<TCMonster>();
    protected FinishType m_finishType;
    /// <summary>
    /// Mirror flags picked at random on each load and read by TransformCellPosition.
    /// </summary>
    protected bool m_bHorizontal;
    protected bool m_bVertical;

}
