using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.UI;

/// <summary>
/// A chapter: its levels, read from the chapter's level XML, and the level being played. A level
/// is built and torn down behind the loading screen; the save keeps the furthest level reached and
/// the number of levels finished.
/// </summary>
public class TCChapter
{
    /// <summary>
    /// A level folder of the chapter and the layout variants in it.
    /// </summary>
    public class LevelDatas
    {
        public string levelName;
        public List<int> levelIndexList = new List<int>();
    }

    protected int m_Id;
    protected int m_LevelIndex = 1;
    protected int m_ChapterProgress = 0;
    protected TCLevel m_CurLevel;
    protected UILevelContent m_LevelContent;
    protected LevelDatas[] m_LevelDatas;
    protected List<TCLevel> m_LevelList = new List<TCLevel>();

    public int id { get { return m_Id; } }
    /// <summary>
    /// Id of the furthest level reached; a loaded save makes every level up to it available.
    /// </summary>
    public int levelIndex { get { return m_LevelIndex; } }
    /// <summary>
    /// Id of the furthest level finished.
    /// </summary>
    public int chapterProgress { get { return m_ChapterProgress; } }
    public TCLevel curLevel { get { return m_CurLevel; } }
    public UILevelContent levelContent { get { return m_LevelContent; } }
    public List<TCLevel> levelList { get { return m_LevelList; } }

    /// <summary>
    /// A new chapter takes each level's status from its XML.
    /// </summary>
    public TCChapter(int id)
    {
        m_Id = id;
        m_LevelContent = Singleton<UIManager>.Instance.GetUI<UILevelContent>();
        m_LevelDatas = TCLevelEditor.GetAllLevelName(id);
        foreach (LevelDatas data in m_LevelDatas)
        {
            AddLevel(TCLevel.CreateLevelFromConfigFile(data.levelName, this, m_LevelContent, data.levelIndexList));
        }
    }

    public void LoadSaveData(TCGameSaveData data)
    {
        m_LevelIndex = data.levelId;
        m_ChapterProgress = data.chapterProgross;
        m_LevelList.Clear();
        foreach (LevelDatas levelData in m_LevelDatas)
        {
            AddLevel(TCLevel.CreateLevelFromSaveData(levelData.levelName, this, m_LevelContent, m_LevelIndex, levelData.levelIndexList));
        }
    }

    private void AddLevel(TCLevel level)
    {
        if (level != null)
        {
            m_LevelList.Add(level);
        }
    }

    public TCLevel GetLevelById(int id)
    {
        foreach (TCLevel level in m_LevelList)
        {
            if (level.id == id)
            {
                return level;
            }
        }
        return null;
    }

    public TCLevel GetLevelByName(string name)
    {
        foreach (TCLevel level in m_LevelList)
        {
            if (level.levelName == name)
            {
                return level;
            }
        }
        return null;
    }

    #region 进入关卡
    /// <summary>
    /// Plays the level: it becomes the selected level of the chapter map and is built behind the
    /// loading screen.
    /// </summary>
    public void LoadLevel(TCLevel level)
    {
        SelectLevel(level);
        OpenLoading(OnLoadLevel, UILoading.StoryType.OpenLevel);
    }

    /// <summary>
    /// Starts the current level again from the beginning.
    /// </summary>
    public void ResumeLevel()
    {
        OpenLoading(OnResumeLevel, UILoading.StoryType.ResumeLevel);
    }

    /// <summary>
    /// Leaves the current level for the chapter map, unfinished.
    /// </summary>
    public void UnloadLevel()
    {
        UIManager.OpenLoading(null, OnUnloadLevel, null);
    }

    public void LevelCompleteAndEnterNextlevel()
    {
        OpenLoading(OnEnterNextLevel, UILoading.StoryType.EnterNextLevel);
    }

    public void LevelCompleteAndReturnToChapter()
    {
        OpenLoading(OnReturnToChapter, UILoading.StoryType.FinishLevel);
    }

    private void SelectLevel(TCLevel level)
    {
        if (m_CurLevel != null)
        {
            m_CurLevel.CancelSelect();
        }
        m_CurLevel = level;
        m_CurLevel.Select();
    }

    /// <summary>
    /// The loading screen shows the current level's story page when Config/Story has one; a story
    /// page stays until the player clicks it.
    /// </summary>
    private void OpenLoading(UILoading.LoadDelegate loading, UILoading.StoryType storyType)
    {
        UILoading.LoadingAnimationType type = UILoading.LoadingAnimationType.None;
        if (UILoading.instance.HasStory(m_CurLevel.id))
        {
            type = UILoading.LoadingAnimationType.Story;
        }
        UIManager.OpenLoading(null, loading, null, type, true, storyType);
    }

    /// <summary>
    /// Builds the current level in the level view, enters its main room and starts play: the HUD,
    /// the battle music and the level's statistics.
    /// </summary>
    private IEnumerator OnLoadLevel()
    {
        Singleton<UIManager>.Instance.CloseUI<UIChapterMap>();
        Singleton<UIManager>.Instance.OpenUI<UIThrowImageMng>();
        m_LevelContent.Open();
        yield return m_CurLevel.LoadLevelData();
        yield return m_CurLevel.Initalize();
        Singleton<UIManager>.Instance.OpenUI<UIMain>();
        TCBmgAudioSource.instatnce.Play(TCBmgAudioSource.BgmType.Battle);
        Singleton<TCStatisticsManager>.Instance.LevelBegin();
    }

    private IEnumerator OnResumeLevel()
    {
        Singleton<UIManager>.Instance.CloseUI<UIMain>();
        yield return m_CurLevel.ClearLevel();
        yield return OnLoadLevel();
    }

    private IEnumerator OnUnloadLevel()
    {
        Singleton<UIManager>.Instance.CloseUI<UIMain>();
        TCBmgAudioSource.instatnce.Stop();
        yield return m_CurLevel.ClearLevel();
        Singleton<UIManager>.Instance.OpenUI<UIChapterMap>(this);
    }

    /// <summary>
    /// Unlocks the next level and records the progress before the finished level is cleared and
    /// saved.
    /// </summary>
    private IEnumerator LevelComplete()
    {
        Singleton<UIManager>.Instance.CloseUI<UIMain>();
        TCLevel next = GetLevelByName(m_CurLevel.nextLevelName);
        if (next != null)
        {
            next.Unlock();
            m_LevelIndex = Mathf.Max(m_LevelIndex, next.id);
        }
        m_ChapterProgress = Mathf.Max(m_ChapterProgress, m_CurLevel.id);
        yield return m_CurLevel.MissionComplete();
    }

    private IEnumerator OnEnterNextLevel()
    {
        yield return LevelComplete();
        SelectLevel(GetLevelByName(m_CurLevel.nextLevelName));
        yield return OnLoadLevel();
    }

    private IEnumerator OnReturnToChapter()
    {
        yield return LevelComplete();
        Singleton<UIManager>.Instance.OpenUI<UIChapterMap>(this);
    }
    #endregion
}
