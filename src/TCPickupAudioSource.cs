/*
 * Pickup sound for thrown items. Pickup stores the type and calls Play. Play's SetAudioClip
 * override then picks the gold, exp or item clip, and the equip clip for any other type.
 */
using UnityEngine;

public class TCPickupAudioSource : TCAudioSource
{
    protected TCAudioManager.PickupAudio m_Audio;
    /// <summary>
    /// The type must be set before Play, because SetAudioClip reads it there.
    /// </summary>
    private TCThrowImage.ThrowImageType m_Type;
    public TCPickupAudioSource(GameObject obj)
        : base(obj)
    {
        m_Audio = Singleton<TCAudioManager>.Instance.GetPickupAudio();
    }

    public void Pickup(TCThrowImage.ThrowImageType type)
    {
        m_Type = type;
        Play();
    }

    protected override void SetAudioClip()
    {
        switch (m_Type)
        {
            case TCThrowImage.ThrowImageType.Gold:
                m_AudioSource.clip = m_Audio.gold;
                break;
            case TCThrowImage.ThrowImageType.Exp:
                m_AudioSource.clip = m_Audio.exp;
                break;
            case TCThrowImage.ThrowImageType.Item:
                m_AudioSource.clip = m_Audio.item;
                break;
            default:
                m_AudioSource.clip = m_Audio.equip;
                break;
        }
    }
}
