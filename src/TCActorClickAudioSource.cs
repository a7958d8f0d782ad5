/*
 * Plays a cell's click-effect sounds (invalid click, unlock and click), using the clip set for the
 * cell's type. Unlock and click are throttled by static flags shared across every instance, so
 * within one burst only the first cell sounds. The cell's named Cancel method is invoked after
 * m_DurationTime, and Reset clears both flags. Nothing plays while the current level is loading.
 */
using UnityEngine;

public class TCActorClickAudioSource : TCAudioSource
{
    protected TCAudioManager.CellAudio m_Audio;
    protected TCCell m_Cell;

    public float m_DurationTime = 0.1f;
    public TCActorClickAudioSource(TCCell cell)
        : base(cell.clickEffect.gameObject)
    {
        m_Cell = cell;
        m_Audio = Singleton<TCAudioManager>.Instance.GetCellAudio(cell.type);
    }

    /// <summary>
    /// These flags are static, so one flag covers all cells; each is set after playing and is
    /// cleared only by the invoked cell method or by Reset.
    /// </summary>
    public static bool bUnlock = false;       // 播放解锁声音
    public static bool bClick = false;          // 播放点击声音


    /// 重置
    public static void Reset()
    {
        bUnlock = false;
        bClick = false;
    }


    /// 无效点击
    public void InvalidClick()
    {
        // InvalidClick has no throttle flag, so every call outside loading plays.
        if (Singleton<TCChapterManager>.Instance.curChapter.curLevel.isLoading)
        {
            return;
        }
        
        m_AudioSource.clip = m_Audio.invalidClick;
        Play();
    }

    public void Unlock()
    {
        if (Singleton<TCChapterManager>.Instance.curChapter.curLevel.isLoading)
        {
            return;
        }

        if (bUnlock)
        {
            return;
        }

        m_AudioSource.clip = m_Audio.unlock;
        Play();
        bUnlock = true;
        m_Cell.Invoke("CancelAudioUnlock", m_DurationTime);
    }
    
    /// 点击音效
    public void Click()
    {
        if (Singleton<TCChapterManager>.Instance.curChapter.curLevel.isLoading)
        {
            return;
        }

        if (bClick)
        {
            return;
        }

        m_AudioSource.clip = m_Audio.click;
        Play();
        bClick = true;
        m_Cell.Invoke("CancelAudioClick", m_DurationTime);
    }

}
