/*
 * Background music player, kept as a static singleton set in Awake. Play switches between the
 * looping title and battle tracks, registers for volume-setting updates and cancels any running
 * fade-out. Stop starts a repeating fade-out and resets the current type. OnPlayerDie silences the
 * music at once, and OnPlayerReborn fades it back up to the setting with a repeating FadeIt.
 */
using UnityEngine;
using UnityEngine.UI;

public class TCBmgAudioSource : MonoBehaviour, TCSettingManager.IBmgVolumnUpdate
{
    public enum BgmType
    {
        None,
        Title,      // 主界面
        Battle      // 战斗场景
    }

    private static TCBmgAudioSource m_Instatnce;
    protected TCAudioManager.BgmAudio m_BgmAudio;

    protected AudioSource m_AudioSource;

    protected BgmType m_CurType;


    public static TCBmgAudioSource instatnce
    {
        get
        {
            return m_Instatnce;
        }
    }

    void Awake()
    {
        m_Instatnce = this;
        m_AudioSource = gameObject.GetComponent<AudioSource>();
        if (m_AudioSource == null)
        {
            m_AudioSource = gameObject.AddComponent<AudioSource>();
        }
        m_AudioSource.playOnAwake = false;
        m_AudioSource.loop = true;
        m_CurType = BgmType.None;
    }

    public void Play(BgmType type)
    {
        // A request for the track already set is ignored; Stop sets the type to None so that the
        // same track can start again.
        if (type == m_CurType)
        {
            return;
        }
        Singleton<TCSettingManager>.Instance.RegisterBgmListener(this);

        // This cancels a fade-out from an earlier Stop so that it cannot lower and then stop the
        // new track.
        CancelInvoke("FadeOut");
        if (m_BgmAudio == null)
        {
            // The BGM clip set is fetched once, on the first Play, and kept.
            m_BgmAudio = Singleton<TCAudioManager>.Instance.GetBgmAudio();
        }
        switch (type)
        {
            case BgmType.Title:
                m_AudioSource.clip = m_BgmAudio.title;
                break;
            case BgmType.Battle:
                m_AudioSource.clip = m_BgmAudio.battle;
                break;
        }
        m_CurType = type;
        m_AudioSource.volume = Singleton<TCSettingManager>.Instance.bgmVolumn.value;
        m_AudioSource.mute = Singleton<TCSettingManager>.Instance.bgmVolumn.bMute;
        m_AudioSource.Play();
    }

    private void FadeOut()
    {
        // Every 0.1 s, the volume moves 10% of the way to 0. From 1.0 it goes 0.9, 0.81 and so on,
        // and after 44 ticks (about 4.4 s) it falls below 0.01; at that point it snaps to 0, stops
        // and ends the repeat.
        if (m_AudioSource.volume >= 0.01f)
        {
            m_AudioSource.volume = Mathf.Lerp(m_AudioSource.volume, 0, 0.1f);
        }
        else
        {
            m_AudioSource.volume = 0;
            m_AudioSource.Stop();
            CancelInvoke("FadeOut");
        }
    }

    public void Stop()
    {
        InvokeRepeating("FadeOut", 0, 0.1f);
        m_CurType = BgmType.None;
    }

    /// 更新音量
    public void OnUpdate()
    {
        m_AudioSource.volume = Singleton<TCSettingManager>.Instance.bgmVolumn.value;
        m_AudioSource.mute = Singleton<TCSettingManager>.Instance.bgmVolumn.bMute;
    }

    /// 玩家死亡
    public void OnPlayerDie()
    {
        // 停止背景音乐
        m_AudioSource.volume = 0;
        // A pending fade-in is cancelled so that it cannot raise the volume again after death.
        CancelInvoke("FadeIt");
    }

    /// 玩家复活
    public void OnPlayerReborn()
    {
        CancelInvoke("FadeIt");
        // 播放背景音乐
        InvokeRepeating("FadeIt", 0, 0.1f);
    }

    private void FadeIt()
    {
        // If the setting is below the current volume, delta is negative and the volume snaps
        // straight to the setting.
        float delta = Singleton<TCSettingManager>.Instance.bgmVolumn.value - m_AudioSource.volume;
        if (delta >= 0.01f)
        {
            m_AudioSource.volume = Mathf.Lerp(m_AudioSource.volume, Singleton<TCSettingManager>.Instance.bgmVolumn.value, 0.1f);
        }
        else
        {
            m_AudioSource.volume = Singleton<TCSettingManager>.Instance.bgmVolumn.value;
            CancelInvoke("FadeIt");
        }
    }
}
