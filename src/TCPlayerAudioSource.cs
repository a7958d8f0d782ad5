/*
 * Player sound effects (warnings, level up, item compose, mission completed and death) behind a
 * static singleton set in Awake. Clip sets are loaded from the audio manager on first use. Every
 * request goes through the private Play. That method lets a playing mission-completed clip finish,
 * and while the player is dead it passes only the death and mission-completed clips.
 */
using UnityEngine;

public class TCPlayerAudioSource : MonoBehaviour
{
    private static TCPlayerAudioSource m_Instatnce;

    protected TCAudioSource m_AudioSource;
    protected TCAudioManager.WarningAudio m_WarningAudio;
    protected TCAudioManager.PlayerAudio m_PlayerAudio;

    public static TCPlayerAudioSource instatnce
    {
        get
        {
            return m_Instatnce;
        }
    }

    public TCAudioSource audioSource
    {
        get
        {
            return m_AudioSource;
        }
    }

    void Awake()
    {
        m_Instatnce = this;
        m_AudioSource = new TCAudioSource(gameObject);
    }

    /// <summary>
    /// Warning clips are fetched once and kept; Play still loads the player clips it compares
    /// against.
    /// </summary>
    public void WarningGold()
    {
        if (m_WarningAudio == null)
        {
            m_WarningAudio = Singleton<TCAudioManager>.Instance.GetWarningAudio();
        }
        Play(m_WarningAudio.gold);
    }

    public void WarningAttrPoint()
    {
        if (m_WarningAudio == null)
        {
            m_WarningAudio = Singleton<TCAudioManager>.Instance.GetWarningAudio();
        }
        Play(m_WarningAudio.attrPoint);
    }

    /// 主角升级的音效
    public void LeveUp()
    {
        if (m_PlayerAudio == null)
        {
            m_PlayerAudio = Singleton<TCAudioManager>.Instance.GetPlayerAudio();
        }
        Play(m_PlayerAudio.levelUp);
    }

    /// 装备使强化或合成成功时的音效
    public void ItemCompose()
    {
        if (m_PlayerAudio == null)
        {
            m_PlayerAudio = Singleton<TCAudioManager>.Instance.GetPlayerAudio();
        }
        Play(m_PlayerAudio.itemCompose);
    }


    /// 任务完成时的音效
    public void MissionCompleted()
    {
        if (m_PlayerAudio == null)
        {
            m_PlayerAudio = Singleton<TCAudioManager>.Instance.GetPlayerAudio();
        }
        Play(m_PlayerAudio.missionCompleted);
    }

    /// 玩家死亡时的音效
    public void PlayerDie()
    {
        if (m_PlayerAudio == null)
        {
            m_PlayerAudio = Singleton<TCAudioManager>.Instance.GetPlayerAudio();
        }
        // No death sound is played once the current level is completed.
        if (!Singleton<TCChapterManager>.Instance.curChapter.curLevel.completed)
        {
            Play(m_PlayerAudio.playerDie);
        }
    }

    private void Play(AudioClip audioClip)
    {
        // Play loads m_PlayerAudio itself, because the warning methods reach it without doing so.
        if (m_PlayerAudio == null)
        {
            m_PlayerAudio = Singleton<TCAudioManager>.Instance.GetPlayerAudio();
        }
        // A playing mission-completed clip blocks every other request, including another
        // mission-completed one.
        if (m_AudioSource.isPlaying
            && m_AudioSource.audioSource.clip == m_PlayerAudio.missionCompleted)
        {
            return;
        }
        if (Singleton<TCPlayerManager>.Instance.player.alive == false)
        {
            // While the player is dead, only these two clips are let through.
            if (audioClip == m_PlayerAudio.playerDie
                || audioClip == m_PlayerAudio.missionCompleted)
            {
                m_AudioSource.Play(audioClip);
            }
        }
        else
        {
            m_AudioSource.Play(audioClip);
        }
    }
}
