/*
 * Window sound for a given sound ID. SetAudioClip always selects that set's open clip, so every
 * Play sounds the opening.
 */
using UnityEngine;

public class TCWindowAudioSource : TCAudioSource
{
    protected TCAudioManager.WindowAudio m_Audio;
    public TCWindowAudioSource(GameObject obj, int soundId)
        :base(obj)
    {
        m_Audio = Singleton<TCAudioManager>.Instance.GetWindowAudio(soundId);
    }

    protected override void SetAudioClip()
    {
        m_AudioSource.clip = m_Audio.open;
    }
}
