/*
 * Static singleton set in Awake that gives the player's item sounds a TCAudioSource on this
 * object; TCEffectAudioSource plays item clips through it.
 */
using UnityEngine;

public class TCPlayerItemAudioSource : MonoBehaviour
{
    private static TCPlayerItemAudioSource m_Instatnce;

    protected TCAudioSource m_AudioSource;

    public static TCPlayerItemAudioSource instatnce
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
