/*
 * Static singleton set in Awake that gives the player's buff sounds a TCAudioSource on this
 * object; TCEffectAudioSource plays buff clips through it.
 */
using UnityEngine;

public class TCPlayerBuffAudioSource : MonoBehaviour
{
    private static TCPlayerBuffAudioSource m_Instatnce;

    protected TCAudioSource m_AudioSource;

    public static TCPlayerBuffAudioSource instatnce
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
}
