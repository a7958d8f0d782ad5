/*
 * Plays item-use sounds on a cell's icon object. Through the static bUseItem flag, only one cell
 * plays per burst; the flag is cleared by the cell's invoked CancelAudioUseItem or by Reset.
 */
using UnityEngine;

public class TCActorItemAudioSource : TCAudioSource
{
    protected TCCell m_Cell;

    public float m_DurationTime = 0.1f;
    public TCActorItemAudioSource(TCCell cell)
        : base(cell.icon.gameObject)
    {
        m_Cell = cell;
    }

    public static bool bUseItem = false;          // 使用道具声音


    /// 重置
    public static void Reset()
    {
        bUseItem = false;
    }

    /// 使用道具
    public void UseItem(AudioClip buffAudio)
    {
        if (bUseItem)
        {
            return;
        }

        // A null clip returns before the flag is set, so it does not block the next cell.
        if (buffAudio == null)
        {
            return;
        }

        m_AudioSource.clip = buffAudio;
        Play();
        bUseItem = true;
        m_Cell.Invoke("CancelAudioUseItem", m_DurationTime);
    }

}
