/*
 * Holds the current chapter and the list of chapters, which both reset paths rebuild so that it
 * holds exactly one chapter. CreateNewChapter starts from chapter 1, and LoadSaveData starts from
 * the chapter number stored in the save data.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 章节内容管理类
/// </summary>
public class TCChapterManager : Singleton<TCChapterManager> {

    protected TCChapter m_CurChapter;
    private List<TCChapter> m_ChapterList = new List<TCChapter>();
    public TCChapterManager() {
    }

    public void Initialize() {
       
    }

    public TCChapter curChapter {
        get {
            return m_CurChapter;
        }
    }

    public List<TCChapter> chapterList {
        get {
            return m_ChapterList;
        }
    }

    public void CreateNewChapter() {
        m_ChapterList.Clear();
        m_CurChapter = null;
        m_CurChapter = new TCChapter(1);
        m_ChapterList.Add(m_CurChapter);
    }

    /// <summary>
    /// If data is null, reading data.chapter throws, which is caught, so the list ends empty,
    /// curChapter is null and the result is false. An exception from the chapter's own LoadSaveData
    /// leaves that partly loaded chapter current and listed.
    /// </summary>
    public bool LoadSaveData(TCGameSaveData data) {
        try {
            m_ChapterList.Clear();
            m_CurChapter = null;
            m_CurChapter = new TCChapter(data.chapter);
            m_ChapterList.Add(m_CurChapter);
            m_CurChapter.LoadSaveData(data);
        }
        catch(System.Exception e) {
            Debug.LogError("加载章节内容失败！" + e.Message);
            return false;
        }
        return true;
    }
}
