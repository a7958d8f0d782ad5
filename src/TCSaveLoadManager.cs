/*
 * Holds the single game save, loading it on construction with a PlayerPrefs flag marking the first
 * run. It notifies registered listeners whenever the save is written or removed. LoadInfo passes
 * the save to the player and chapter managers.
 */
using System.Collections.Generic;
using UnityEngine;
public class TCSaveLoadManager : Singleton<TCSaveLoadManager>
{

    public interface ISaveDataUpdate
    {
        void OnSaveDataUpdate();
    }

    protected bool m_bRunFirstTime;
    public bool runFirstTime { get { return m_bRunFirstTime; } }
    private TCGameSaveData m_SaveData;
    private List<ISaveDataUpdate> m_Listeners = new List<ISaveDataUpdate>();

    public TCSaveLoadManager()
    {
        initialze();
    }

    public void Initialze()
    {
        
    }

    public void RegisterListener(ISaveDataUpdate i)
    {
        // Duplicates are ignored, but the listener is always called once right away so it sees the
        // current save.
        if (!m_Listeners.Contains(i))
        {
            m_Listeners.Add(i);
        }
        FireListener(i);
    }

    public void UnregisterListener(ISaveDataUpdate i)
    {
        m_Listeners.Remove(i);
    }

    public void FireAllListener()
    {
        // Listeners must not register or unregister from inside OnSaveDataUpdate, since changing
        // the list during this foreach throws.
        foreach (var a in m_Listeners)
        {
            FireListener(a);
        }
    }

    public void FireListener(ISaveDataUpdate i)
    {
        i.OnSaveDataUpdate();
    }

    private void initialze()
    {
        LoadAllDatas();
    }

    public TCGameSaveData saveData
    {
        get { return m_SaveData; }
    }

    public void LoadAllDatas()
    {
        // A missing RunFirstTime key reads as 0 and marks the first run: an empty save is created
        // and written, then the flag is set.
        int run = PlayerPrefs.GetInt("RunFirstTime", 0);
        if (run == 0)
        {
            m_bRunFirstTime = true;
            m_SaveData = new TCGameSaveData();
            m_SaveData.Save();
            PlayerPrefs.SetInt("RunFirstTime", 1);
        }
        else
        {
            bool success = true;
            m_SaveData = TCGameSaveData.Load(out success);
            // A failed load deletes the stored save and replaces it with a fresh one that is not
            // written until Save.
            if (!success)
            {
                m_SaveData.Remove();
                m_SaveData = new TCGameSaveData();
            }
        }
    }

    public bool LoadInfo()
    {
        if (!m_SaveData.isEmpty)
        {
            // Chapter data is loaded only when the player load succeeds, and both must succeed to
            // return true.
            if (Singleton<TCPlayerManager>.Instance.LoadPlayer(m_SaveData) && Singleton<TCChapterManager>.Instance.LoadSaveData(m_SaveData))
            {
                return true;
            }
        }
        return false;
    }

    public bool Save()
    {
        // An empty save gets the player's creation time, the current timer value and a zeroed play
        // time before the first write.
        if (m_SaveData.isEmpty)
        {
            m_SaveData.createTime = Singleton<TCPlayerManager>.Instance.player.createTime;
            m_SaveData.lastSaveTime = Game.GameManager.Instance.gameTimer.now.ToBinary();
            m_SaveData.playTime = 0;
        }
        m_SaveData.Save();
        FireAllListener();
        return true;
    }

    public void RemoveData(int id)
    {
        try
        {
            // The id appears only in the error message; the single save is removed regardless.
            m_SaveData.Remove();
            FireAllListener();
        }
        catch
        {
            Debug.LogError("删除存档" + id +"出错");
        }
    }
}
