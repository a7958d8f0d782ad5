/*
 * Plays a cell's born, finish and invalid sounds from the clip set for its cell type. Each kind is
 * throttled by a static flag shared across all cells. The first cell in a burst plays and sets the
 * flag, and later ones return until the cell's named Cancel method runs after m_DurationTime or
 * Reset clears all three. Nothing plays during level loading.
 */
using UnityEngine;

public class TCCellAudioSource : TCAudioSource
{
    protected TCAudioManager.CellAudio m_Audio;
    protected TCCell m_Cell;

    public float m_DurationTime = 0.1f;
    public TCCellAudioSource(TCCell cell)
        : base(cell.gameObject)
    {
        m_Cell = cell;
        m_Audio = Singleton<TCAudioManager>.Instance.GetCellAudio(cell.type);
    }

    /// <summary>
    /// These flags are static, so each one covers all cells at once.
    /// </summary>
    public static bool bBorn = false;         // 播放生成声音
    public static bool bFinish = false;       // 播放完成声音
    public static bool bInvalid = false;      // 播放无效声音

    /// 重置
    public static void Reset()
    {
        bBorn = false;
        bFinish = false;
        bInvalid = false;
    }

    //  生成从开始生成到生成完毕之间会持续一段时间，在这段时间内除了第一个cell播放声音外，其他cell都不再播放
    public void Born()
    {
        // The loading check comes before the flag, so a sound suppressed during loading leaves the
        // flag unset.
        if (Singleton<TCChapterManager>.Instance.curChapter.curLevel.isLoading)
        {
            return;
        }

        if (bBorn)
        {
            return;
        }
        
        m_AudioSource.clip = m_Audio.born;
        Play();
        bBorn = true;
        m_Cell.Invoke("CancelAudioBorn", m_DurationTime);
    }

    public void Finish()
    {
        if (Singleton<TCChapterManager>.Instance.curChapter.curLevel.isLoading)
        {
            return;
        }

        if (bFinish)
        {
            return;
        }
        m_AudioSource.clip = m_Audio.finish;
        Play();
        bFinish = true;
        m_Cell.Invoke("CancelAudioFinish", m_DurationTime);
    }

    public void Invalid()
    {
        if (Singleton<TCChapterManager>.Instance.curChapter.curLevel.isLoading)
        {
            return;
        }

        if (bInvalid)
        {
            return;
        }

        m_AudioSource.clip = m_Audio.invalid;
        Play();
        bInvalid = true;
        m_Cell.Invoke("CancelAudioInvalid", m_DurationTime);
    }

}
