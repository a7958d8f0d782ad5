/*
 * Cell audio for lottery cells. It adds a child AudioSource for the selection sound, which plays
 * without replacing the clip on the cell's own source. TriggerGold and TriggerMonster play the
 * pickup gold clip and the monster-cell born clip through Play(AudioClip). That path skips the
 * throttle flags but still honours the loading check.
 */
using UnityEngine;

public class TCCellLotteryAudioSource : TCCellAudioSource
{
    protected AudioSource m_LotteryAudioSource;
    public TCCellLotteryAudioSource(TCCell cell)
        :base(cell)
    {
        GameObject obj = new GameObject();
        obj.name = "lotteryAudio";
        obj.transform.SetParent(gameObject.transform, false);
        m_LotteryAudioSource = obj.AddComponent<AudioSource>();
        m_LotteryAudioSource.playOnAwake = false;
    }

    public void OnSelectLotteryDetail()
    {
        m_LotteryAudioSource.clip = m_Audio.lotterySelect;
        m_LotteryAudioSource.volume = m_Setting.effectVolumn.value;
        m_LotteryAudioSource.mute = m_Setting.effectVolumn.bMute;
        m_LotteryAudioSource.Play();
    }

    public void TriggerGold()
    {
        Play( Singleton<TCAudioManager>.Instance.GetPickupAudio().gold );
    }

    public void TriggerMonster()
    {
        Play( Singleton<TCAudioManager>.Instance.GetCellAudio(TCCell.CellType.Monster).born );
    }
}
