/*
 * Wraps a Unity AudioSource on a given GameObject and applies the effect volume and mute settings
 * on every play. Subclasses choose their clip by overriding SetAudioClip, which the parameterless
 * Play calls first. Play(AudioClip) takes the clip directly and is held back while a level is
 * loading.
 */
using UnityEngine;

public class TCAudioSource
{
    protected AudioSource m_AudioSource;
    protected GameObject gameObject;
    protected TCSettingManager m_Setting;
    public TCAudioSource(GameObject obj)
    {
        gameObject = obj;
        // An existing AudioSource on the object is reused, or one is added; playOnAwake is
        // switched off so that nothing sounds until Play.
        m_AudioSource = gameObject.GetComponent<AudioSource>();
        if (m_AudioSource == null)
        {
            m_AudioSource = gameObject.AddComponent<AudioSource>();
        }
        m_AudioSource.playOnAwake = false;
        m_Setting = Singleton<TCSettingManager>.Instance;
    }

    public AudioSource audioSource
    {
        get
        {
            return m_AudioSource;
        }
    }

    public bool isPlaying
    {
        get
        {
            if (m_AudioSource != null
                && m_AudioSource.isPlaying)
            {
                return true;
            }
            return false;
        }
    }

    protected virtual void SetAudioClip()
    {
    }

    public void Play()
    {
        // SetAudioClip runs first so subclasses can swap or clear the clip; the base version
        // leaves whatever clip was assigned before.
        SetAudioClip();
        m_AudioSource.volume = m_Setting.effectVolumn.value;
        m_AudioSource.mute = m_Setting.effectVolumn.bMute;
        m_AudioSource.Play();
    }

    public void Play(AudioClip clip)
    {
        // A null clip returns before anything is touched, leaving the previous clip and volume in
        // place.
        if (clip == null)
        {
            return;
        }
        m_AudioSource.volume = m_Setting.effectVolumn.value; ;
        m_AudioSource.mute = m_Setting.effectVolumn.bMute;
        m_AudioSource.clip = clip;
        // With no current chapter or level, there is no loading state to check, so the clip plays
        // at once.
        if (Singleton<TCChapterManager>.Instance.curChapter != null
            && Singleton<TCChapterManager>.Instance.curChapter.curLevel != null)
        {
            if (!Singleton<TCChapterManager>.Instance.curChapter.curLevel.isLoading)
            {
                m_AudioSource.Play();
            }
        }
        else
        {
            m_AudioSource.Play();
        }
    }
}
