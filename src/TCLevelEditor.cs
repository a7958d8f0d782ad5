/*
 * Edits a level layout in the Unity editor and also reads built level data at runtime. The
 * component builds rooms and cells as child objects. Save writes them, with the level settings, to
 * an XML file under the project's ChapterInfo folder, and Load clears the hierarchy and rebuilds
 * it from such a file. The static helpers instead open a chapter's asset bundle from
 * StreamingAssets: GetAllLevelName lists each level with its layout indices, and LoadLevelXml
 * returns one layout's document in the format TCLevel parses. Element and attribute names,
 * including "heigth", must stay identical across Save, Load and TCLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Image is required because Awake fetches it as the background whose rect gives size;
/// ExecuteInEditMode lets Awake run while editing.
/// </summary>
[RequireComponent(typeof(Image))]
[ExecuteInEditMode]
public class TCLevelEditor : MonoBehaviour
{
    protected Image m_Bg;
    /// <summary>
    /// Together with m_chapterName and m_levelName this forms levelPath, the file that Save writes.
    /// </summary>
    public int m_levelIndex = 0;
    public string m_chapterName;
    public string m_levelName;

    public TCLevel.LevelStatus defaulStatus;
    public int weight = 10;
    /// <summary>
    /// Counter behind cellId; Clear resets it to 0.
    /// </summary>
    private int m_CellCounter = 0;
    public List<int> BossIdList = new List<int>();
    public TCLevel.FinishType finishType;

    /// <summary>
    /// The room with id 0. CreateRoom makes it on its first call, and Load assigns it from the room
    /// whose RoomId is 0.
    /// </summary>
    protected TCRoomEditor m_MainRoom;
    protected List<TCRoomEditor> m_RoomList = new List<TCRoomEditor>();

    /// <summary>
    /// Reading gives the background's actual rect size. Setting writes sizeDelta, which equals the
    /// rect size only when the anchors coincide.
    /// </summary>
    public Vector2 size
    {
        get
        {
            return new Vector2(m_Bg.rectTransform.rect.width, m_Bg.rectTransform.rect.height);
        }
        set
        {
            m_Bg.rectTransform.sizeDelta = value;
        }
    }

    /// <summary>
    /// Location of the source XML inside the project's Assets folder, used by Save and Load.
    /// </summary>
    public static string basePath
    {
        get
        {
            return Application.dataPath + "/" + @"ChapterInfo/";
        }
    }

    /// <summary>
    /// Runtime location of the chapter asset bundles, one file per chapter named "Chapter" followed
    /// by its id.
    /// </summary>
    public static string assetBundlesPath
    {
        get
        {
            return Application.streamingAssetsPath + "/" + @"ChapterInfo/";
        }
    }

    /// <summary>
    /// Opens the bundle "Chapter" plus chapterId and looks at assets whose path contains levelName
    /// after its first character. It loads the first TextAsset whose name equals index, so index 2
    /// matches an asset named "2". When nothing matches, the returned document is empty, with no
    /// root element. The bundle is then unloaded together with its loaded assets; the parsed
    /// document no longer needs them.
    /// </summary>
    public static XmlDocument LoadLevelXml(int chapterId, string levelName, int index)
    {
        string combinePath = "Chapter" + chapterId;
        XmlDocument xmldoc = new XmlDocument();
        // A null resolver keeps external resources referenced by the XML from being fetched.
        xmldoc.XmlResolver = null;
        AssetBundle ab = AssetBundle.LoadFromFile(Path.Combine(assetBundlesPath, combinePath));
        string[] allPath = ab.GetAllAssetNames();
        foreach (string path in allPath)
        {
            int findLevelIndex = (path.IndexOf(levelName));
            if (findLevelIndex > 0)
            {
                TextAsset ta = ab.LoadAsset<TextAsset>(path);
                if (ta.name == index.ToString())
                {
                    byte[] byteArray = Encoding.UTF8.GetBytes(ta.text);
                    Stream s = new MemoryStream(byteArray);
                    xmldoc.Load(s);
                    break;
                }
            }
        }
        ab.Unload(true);
        return xmldoc;
    }

    /// <summary>
    /// Lists the levels in chapter bundle id from their asset paths. Each path is lowercased and
    /// cut at the last "level_" folder and the last separator, so ".../level_2/3.xml" gives the
    /// name "level_2" and index 3. Indices of the same level are grouped into one LevelDatas in
    /// bundle order. Every asset path must have this shape, or int.Parse throws.
    /// </summary>
    public static TCChapter.LevelDatas[] GetAllLevelName(int id)
    {
        string combinePath = "Chapter" + id;
        AssetBundle ab = AssetBundle.LoadFromFile(Path.Combine(assetBundlesPath, combinePath));
        string[] allPath = ab.GetAllAssetNames();
        List<TCChapter.LevelDatas> levelInfoList = new List<TCChapter.LevelDatas>();
        foreach (string myPath in allPath)
        {
            string path = myPath.ToLower();
            string levelName;
            // Backslash separators are tried first, then forward slashes.
            int startIndex = path.LastIndexOf("\\level_");
            if (startIndex < 0)
            {
                startIndex = path.LastIndexOf("/level_");
            }
            int endIndex = path.LastIndexOf("\\");
            if (endIndex < 0)
            {
                endIndex = path.LastIndexOf("/");
            }
            levelName = path.Substring(startIndex + 1, endIndex - startIndex - 1);
            int levelIndex = int.Parse(path.Substring(endIndex + 1).Replace(".xml", string.Empty));

            TCChapter.LevelDatas tempLevelInfo = null;
            for (int i = 0; i < levelInfoList.Count; ++i)
            {
                if (levelInfoList[i].levelName == levelName)
                {
                    tempLevelInfo = levelInfoList[i];
                    tempLevelInfo.levelIndexList.Add(levelIndex);
                    break;
                }
            }
            if (tempLevelInfo == null)
            {
                tempLevelInfo = new TCChapter.LevelDatas();
                tempLevelInfo.levelName = levelName;
                tempLevelInfo.levelIndexList.Add(levelIndex);
                levelInfoList.Add(tempLevelInfo);
            }
        }
        ab.Unload(true);
        return levelInfoList.ToArray();
    }

    /// <summary>
    /// Same layout as levelPath: basePath, then chapter, level and index plus ".xml".
    /// </summary>
    public static string GetLevelFilePath(string chpaterName, string levelName, int index)
    {
        return basePath + chpaterName + "/" + levelName + "/" + index + ".xml";
    }

    public string levelPath
    {
        get
        {
            return basePath + m_chapterName + "/" + m_levelName + "/" + m_levelIndex + ".xml";
        }
    }

    /// <summary>
    /// Each read returns the counter and then increments it, so successive reads give 0, 1, 2 and
    /// so on.
    /// </summary>
    public int cellId
    {
        get
        {
            return m_CellCounter++;
        }
    }

    /// <summary>
    /// The first call creates the main room with id 0. Later calls number rooms up from 1, so with
    /// two extra rooms already present the next gets id 3. Rooms are parented without keeping their
    /// world position.
    /// </summary>
    public void CreateRoom()
    {
        if (m_MainRoom == null)
        {
            m_MainRoom = TCRoomEditor.CreateRoom(0);
            m_MainRoom.transform.SetParent(transform, false);
        }
        else
        {
            TCRoomEditor room = TCRoomEditor.CreateRoom(m_RoomList.Count + 1);
            room.transform.SetParent(transform, false);
            m_RoomList.Add(room);
        }
    }

    /// <summary>
    /// Shrinks the background to 1 by 1 and makes it fully transparent, leaving it invisible behind
    /// the rooms.
    /// </summary>
    void Awake()
    {
        m_Bg = base.GetComponent<Image>();
        m_Bg.rectTransform.sizeDelta = new Vector2(1, 1);
        m_Bg.color = new Color(1, 1, 1, 0);
    }

    /// <summary>
    /// Cells added here are parented to the editor itself, not to a room, while SaveCell only saves
    /// direct children of a room.
    /// </summary>
    public void AddCell(TCCellEditorEx cell)
    {
        cell.transform.SetParent(transform, false);
    }

    #region setting
    /// <summary>
    /// Writes the level settings as root attributes, with enums as integers, and one Boss element
    /// per boss id. It then writes the main room followed by the other rooms and overwrites the
    /// file at levelPath.
    /// </summary>
    public void Save()
    {
        XmlElement child = null;
        XmlElement element2 = null;
        XmlDocument xmldoc = new XmlDocument();
        element2 = xmldoc.CreateElement("Level");
        xmldoc.AppendChild(element2);
        element2.SetAttribute("defaultStatus", ((int)defaulStatus).ToString());
        element2.SetAttribute("weight", weight.ToString());
        element2.SetAttribute("finishType", ((int)finishType).ToString());
        foreach (int bossid in BossIdList)
        {
            XmlElement element3 = xmldoc.CreateElement("Boss");
            child = xmldoc.CreateElement("id");
            child.InnerText = bossid.ToString();
            element3.AppendChild(child);
            element2.AppendChild(element3);
        }
        //cells
        if (m_MainRoom != null)
        {
            XmlElement element3 = SaveCell(m_MainRoom, xmldoc);
            element2.AppendChild(element3);
        }
        foreach (TCRoomEditor roomEditor in m_RoomList)
        {
            XmlElement element3 = SaveCell(roomEditor, xmldoc);
            element2.AppendChild(element3);
        }
        xmldoc.Save(levelPath);
        Debug.Log("保存成功");
    }

    /// <summary>
    /// Stores the room size, id and local position as attributes, then one Cell element per direct
    /// child that has TCCellEditorEx. Sizes and positions are cast to int, so fractions are cut
    /// toward zero and 12.7 is saved as 12. Only Load reads back the x and y attributes.
    /// </summary>
    private XmlElement SaveCell(TCRoomEditor room, XmlDocument xmldoc)
    {
        XmlElement roomEle = xmldoc.CreateElement("Room");
        roomEle.SetAttribute("width", room.size.x.ToString());
        // This "heigth" spelling is what both Load and TCLevel.LoadLevelData read.
        roomEle.SetAttribute("heigth", room.size.y.ToString());
        roomEle.SetAttribute("roomId", room.RoomId.ToString());
        roomEle.SetAttribute("x", room.transform.localPosition.x.ToString());
        roomEle.SetAttribute("y", room.transform.localPosition.y.ToString());
        XmlElement element = null;
        XmlElement child = null;

        for (int i = 0; i < room.transform.childCount; ++i)
        {
            TCCellEditorEx ex = room.transform.GetChild(i).GetComponent<TCCellEditorEx>();
            if (ex != null)
            {
                element = xmldoc.CreateElement("Cell");
                child = xmldoc.CreateElement("actorId");
                child.InnerText = ex.actorId.ToString();
                element.AppendChild(child);
                child = xmldoc.CreateElement("type");
                child.InnerText = ex.cellType.ToString();
                element.AppendChild(child);
                child = xmldoc.CreateElement("width");
                child.InnerText = ((int)ex.width).ToString();
                element.AppendChild(child);
                child = xmldoc.CreateElement("height");
                child.InnerText = ((int)ex.height).ToString();
                element.AppendChild(child);
                child = xmldoc.CreateElement("x");
                child.InnerText = ((int)ex.position.x).ToString();
                element.AppendChild(child);
                child = xmldoc.CreateElement("y");
                child.InnerText = ((int)ex.position.y).ToString();
                element.AppendChild(child);
                roomEle.AppendChild(element);
            }
        }
        return roomEle;

    }
    #endregion
    #region load level

    /// <summary>
    /// Clears the hierarchy, then rebuilds it from the file for the given chapter, level and index.
    /// Missing weight and finishType fall back to 10 and And, as in TCLevel.LoadConfig. Any
    /// exception ends the load silently and keeps whatever was built so far.
    /// </summary>
    public void Load(string chapterName, string levelName, int index)
    {
        Clear();
        m_chapterName = chapterName;
        m_levelName = levelName;
        XmlElement root = null;
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.XmlResolver = null;
        m_levelIndex = index;
        try
        {
            xmldoc.Load(levelPath);
            root = xmldoc.DocumentElement;
            defaulStatus = (TCLevel.LevelStatus)int.Parse(root.GetAttribute("defaultStatus"));
            if (!int.TryParse(root.GetAttribute("weight"), out weight))
            {
                weight = 10;
            }
            int outVal = 0;
            if (!int.TryParse(root.GetAttribute("finishType"), out outVal))
            {
                finishType = TCLevel.FinishType.And;
            }
            else
            {
                finishType = (TCLevel.FinishType)outVal;
            }
            BossIdList.Clear();
            foreach (XmlElement nodeData in root.ChildNodes)
            {
                if (nodeData.Name == "Boss")
                {
                    foreach (XmlElement element in nodeData.ChildNodes)
                    {
                        if (element.Name == "id")
                        {
                            BossIdList.Add(int.Parse(element.InnerText));
                        }
                    }
                }
                else if (nodeData.Name == "Room")
                {
                    string w = nodeData.GetAttribute("width");
                    string h = nodeData.GetAttribute("heigth");
                    string roomId = nodeData.GetAttribute("roomId");
                    string x = nodeData.GetAttribute("x");
                    string y = nodeData.GetAttribute("y");
                    // Rooms without x or y attributes are placed at 0.
                    if (x == string.Empty)
                    {
                        x = "0";
                    }
                    if (y == string.Empty)
                    {
                        y = "0";
                    }
                    TCRoomEditor room = TCRoomEditor.CreateRoom(int.Parse(roomId));
                    room.size = new Vector2(float.Parse(w), float.Parse(h));
                    room.transform.SetParent(transform, false);
                    room.transform.localPosition = new Vector2(float.Parse(x), float.Parse(y));
                    // A second room with id 0 logs an error and stops reading any further
                    // elements, while the room already created stays in the hierarchy.
                    if (room.RoomId == 0)
                    {
                        if (m_MainRoom != null)
                        {
                            Debug.LogError("主房间已经存在！");
                            break;
                        }
                        else
                        {
                            m_MainRoom = room;
                        }
                    }
                    else
                    {
                        m_RoomList.Add(room);
                    }

                    foreach (XmlElement cellNode in nodeData.ChildNodes)
                    {
                        if (cellNode.Name == "Cell")
                        {
                            // Same defaults as the runtime loader, kept when a child is missing or
                            // fails to parse.
                            int actorId = 0;
                            TCCell.CellType type = TCCell.CellType.Empty;
                            int width = 0;
                            int height = 0;
                            int x1 = 0;
                            int y1 = 0;
                            foreach (XmlElement element1 in cellNode.ChildNodes)
                            {
                                try
                                {
                                    if (element1.Name == "actorId")
                                    {
                                        actorId = int.Parse(element1.InnerText);
                                    }
                                    else if (element1.Name == "type")
                                    {
                                        type = (TCCell.CellType)System.Enum.Parse(typeof(TCCell.CellType), element1.InnerText);
                                    }
                                    else if (element1.Name == "width")
                                    {
                                        width = int.Parse(element1.InnerText);
                                    }
                                    else if (element1.Name == "height")
                                    {
                                        height = int.Parse(element1.InnerText);
                                    }
                                    else if (element1.Name == "x")
                                    {
                                        x1 = int.Parse(element1.InnerText);
                                    }
                                    else if (element1.Name == "y")
                                    {
                                        y1 = int.Parse(element1.InnerText);
                                    }
                                    else
                                    {
                                        Debug.LogError("加载格子出错");
                                        continue;
                                    }
                                }
                                catch
                                {
                                    Debug.LogError("加载格子出错");
                                }
                            }

                            // Each cell gets its own GameObject carrying the editor component, and
                            // the room then takes it.
                            GameObject go = new GameObject();
                            TCCellEditorEx ex = go.AddComponent<TCCellEditorEx>();
                            ex.cellType = type;
                            ex.actorId = actorId;
                            ex.width = width;
                            ex.height = height;
                            ex.position = new Vector2(x1, y1);
                            if (ex != null)
                            {
                                room.AddCell(ex);
                            }
                        }
                    }
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Destroys children one at a time from index 0, because DestroyImmediate removes each at once
    /// and childCount shrinks. A deferred Destroy would leave childCount unchanged and the loop
    /// would not end. Afterwards it drops the room references and resets the cell counter.
    /// </summary>
    private void Clear()
    {
        while (this.transform.childCount > 0)
            DestroyImmediate(base.transform.GetChild(0).gameObject);
        m_RoomList.Clear();
        m_MainRoom = null;
        m_CellCounter = 0;
    }

    #endregion

}
