/*
 * Plays buff-trigger sounds on a monster cell's damage effect object. Through the static
 * bTriggerBuff flag, one cell plays per burst; the flag is cleared by the cell's invoked
 * CancelAudioTriggerBuff or by Reset.
 */
using UnityEngine;

public class TCMonsterBuffAudioSource : TCAudioSource
{
    protected TCCell m_Cell;

    public float m_DurationTime = 0.1f;
    public TCMonsterBuffAudioSource(TCCell cell)
        : base(cell.damageEffectShower.gameObject)
    {
        m_Cell = cell;
    }

    public static bool bTriggerBuff = false;       // 播放Buff触发声音

    public static void Reset()
    {
        bTriggerBuff = false;
    }

    /// 触发Buff
    public void TriggerBuff(AudioClip buffAudio)
    {
        if (bTriggerBuff)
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
        bTriggerBuff = true;
        m_Cell.Invoke("CancelAudioTriggerBuff", m_DurationTime);
    }
}
