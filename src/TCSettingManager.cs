/*
 * Keeps the player's display and audio settings. LoadConfig picks the largest supported resolution
 * from the monitor size and reads saved values from PlayerPrefs, SaveConfig writes them back, and
 * the setters change the shared SettingData and VolumnData objects in place. initialze must run
 * first, since these objects are null until LoadConfig creates them and every setter dereferences
 * them. Background-music changes are pushed to registered listeners, while effect changes are only
 * stored. Only SetResolution persists immediately; volume changes reach PlayerPrefs the next time
 * SaveConfig runs.
 */
using UnityEngine;
using Game.UI;
using System.Collections.Generic;

public class TCSettingManager : Singleton<TCSettingManager>
{
    #region IVolumnUpdate
    /// <summary>
    /// OnUpdate takes no arguments, so the new volume and mute values are not passed to
    /// implementers.
    /// </summary>
    public interface IBmgVolumnUpdate
    {
        void OnUpdate();
    }
    #endregion

    #region class SettingData
    public class SettingData
    {
        public UIRoot.ResolutionType resolution;
        public bool isFullScreen;
    }
    #endregion

    #region common class
    /// <summary>
    /// Volume level plus mute flag. Muting leaves value untouched, so unmuting returns to the
    /// previous level.
    /// </summary>
    public class VolumnData
    {
        public bool bMute;
        public float value;
    }
    #endregion

    protected VolumnData m_EffectVolumn;
    protected VolumnData m_BgmVolumn;
    protected SettingData m_SettingData;
    /// <summary>
    /// Highest ResolutionType the monitor supports, or None below 1280x720, which turns off loading
    /// and saving of every setting.
    /// </summary>
    protected UIRoot.ResolutionType m_MaxResolution;
    protected List<IBmgVolumnUpdate> m_Listener = new List<IBmgVolumnUpdate>();



    #region properity
    public VolumnData effectVolumn
    {
        get { return m_EffectVolumn; }
    }
    public VolumnData bgmVolumn
    {
        get { return m_BgmVolumn; }
    }
    public SettingData settingData
    {
        get { return m_SettingData; }
    }
    public UIRoot.ResolutionType maxResolution
    {
        get { return m_MaxResolution; }
    }
    #endregion

    /// <summary>
    /// Uses the monitor's native size from Display.main rather than the current window, and both
    /// width and height must reach a tier. For example, a 1920x1000 monitor gets 1600x900.
    /// </summary>
    private void LoadConfig()
    {
        Resolution curResolution = new Resolution();
        curResolution.width = Screen.width;
        curResolution.height = Screen.height;

        if (Display.main.systemWidth >= 1920 && Display.main.systemHeight >= 1080)
        {
            m_MaxResolution = UIRoot.ResolutionType.Resolution_1920_1080;
        }
        else if (Display.main.systemWidth >= 1600 && Display.main.systemHeight >= 900)
        {
            m_MaxResolution = UIRoot.ResolutionType.Resolution_1600_900;
        }
        else if (Display.main.systemWidth >= 1280 && Display.main.systemHeight >= 720)
        {
            m_MaxResolution = UIRoot.ResolutionType.Resolution_1280_720;
        }
        else
        {
            m_MaxResolution = UIRoot.ResolutionType.None;
        }

        m_SettingData = new SettingData();
        if (m_MaxResolution != UIRoot.ResolutionType.None)
        {
            int res = PlayerPrefs.GetInt("Resolution", -1);
            int isFull = PlayerPrefs.GetInt("FullScreen", -1);
            // The saved resolution and full-screen flag are used only as a pair. If either key is
            // missing, both fall back to the maximum resolution in full screen.
            if (res != -1 && isFull != -1)
            {
                m_SettingData.resolution = (UIRoot.ResolutionType)res;
                m_SettingData.isFullScreen = isFull == 1 ? true : false;
                // A stored value that compares below m_MaxResolution is replaced by
                // m_MaxResolution, so the enum's numeric order decides which saved resolutions
                // survive.
                if (m_SettingData.resolution < m_MaxResolution)
                {
                    m_SettingData.resolution = m_MaxResolution;
                }
            }
            else
            {
                m_SettingData.resolution = m_MaxResolution;
                m_SettingData.isFullScreen = true;
            }

            m_BgmVolumn = new VolumnData();
            // Volumes default to 0.8 and mute to off; mute is stored as an int, with 1 meaning
            // muted.
            m_BgmVolumn.value = PlayerPrefs.GetFloat("Bgm_V", 0.8f);
            m_BgmVolumn.bMute = PlayerPrefs.GetInt("Bgm_M", 0) == 1 ? true : false;

            m_EffectVolumn = new VolumnData();
            m_EffectVolumn.value = PlayerPrefs.GetFloat("Effect_V", 0.8f);
            m_EffectVolumn.bMute = PlayerPrefs.GetInt("Effect_M", 0) == 1 ? true : false;
        }
        else
        {
            // On unsupported monitors, nothing is read from PlayerPrefs: windowed mode, no
            // resolution and unmuted 0.8 volumes are used instead.
            m_SettingData.isFullScreen = false;
            m_SettingData.resolution = UIRoot.ResolutionType.None;

            m_BgmVolumn = new VolumnData();
            m_BgmVolumn.value = 0.8f;

            m_EffectVolumn = new VolumnData();
            m_EffectVolumn.value = 0.8f;
        }
    }

    /// <summary>
    /// Writes every setting under the same keys and encodings that LoadConfig reads, with booleans
    /// stored as 1 or 0.
    /// </summary>
    public void SaveConfig()
    {
        // Nothing is saved on None screens, matching LoadConfig, which uses default volume
        // values there.
        if (m_MaxResolution != UIRoot.ResolutionType.None)
        {
            PlayerPrefs.SetInt("Resolution", (int)m_SettingData.resolution);
            if (m_SettingData.isFullScreen)
            {
                PlayerPrefs.SetInt("FullScreen", 1);
            }
            else
            {
                PlayerPrefs.SetInt("FullScreen", 0);
            }


            PlayerPrefs.SetFloat("Bgm_V", m_BgmVolumn.value);

            if (m_BgmVolumn.bMute)
            {
                PlayerPrefs.SetInt("Bgm_M", 1);
            }
            else
            {
                PlayerPrefs.SetInt("Bgm_M", 0);
            }

            PlayerPrefs.SetFloat("Effect_V", m_EffectVolumn.value);

            if (m_EffectVolumn.bMute)
            {
                PlayerPrefs.SetInt("Effect_M", 1);
            }
            else
            {
                PlayerPrefs.SetInt("Effect_M", 0);
            }
        }
    }

    /// <summary>
    /// Loads the settings, then applies the chosen resolution through SetResolution, which also
    /// saves them straight back. UIManager's uiRoot must already exist.
    /// </summary>
    public void initialze()
    {
        LoadConfig();
        if (m_SettingData != null)
        {
            this.SetResolution(m_SettingData.resolution, m_SettingData.isFullScreen);
        }
    }
    #region public interface

    #region 分辨率设置
    /// <summary>
    /// Records the choice, hands it to the UI root to apply, then saves all settings, volumes
    /// included.
    /// </summary>
    public void SetResolution(UIRoot.ResolutionType type, bool b)
    {
        m_SettingData.resolution = type;
        m_SettingData.isFullScreen = b;
        UIManager.Instance.uiRoot.SetResolution(type, b);
        SaveConfig();
    }
    #endregion

    #region 更新值绑定(保证注册监听器都调用一遍更新)
    /// <summary>
    /// Duplicate registrations are ignored. A new listener is called once right away, so it starts
    /// from the current values without waiting for a change.
    /// </summary>
    public void RegisterBgmListener(IBmgVolumnUpdate i)
    {
        if (!m_Listener.Contains(i))
        {
            m_Listener.Add(i);
            i.OnUpdate();
        }
    }
    public void UnRegisgerBmgListener(IBmgVolumnUpdate i)
    {
        m_Listener.Remove(i);
    }

    /// <summary>
    /// Calls listeners in registration order and skips null entries.
    /// </summary>
    protected void OnFireAllListeners()
    {
        foreach (IBmgVolumnUpdate i in m_Listener)
        {
            if (i != null)
            {
                i.OnUpdate();
            }
        }
    }
    #endregion

    #region Bgm 设置
    /// <summary>
    /// Each background-music change notifies every listener; neither setter saves or range-checks
    /// the value.
    /// </summary>
    public void SetBgmVolume(float value)
    {
        m_BgmVolumn.value = value;
        this.OnFireAllListeners();
    }

    public void SetBgmMute(bool bMute)
    {
        m_BgmVolumn.bMute = bMute;
        this.OnFireAllListeners();
    }

    #endregion
    #region Effect 设置
    /// <summary>
    /// Effect setters change the stored values but notify no one.
    /// </summary>
    public void SetEffectVolume(float value)
    {
        m_EffectVolumn.value = value;
    }

    public void SetEffectMute(bool bMute)
    {
        m_EffectVolumn.bMute = bMute;
    }

    #endregion
    #endregion
}
