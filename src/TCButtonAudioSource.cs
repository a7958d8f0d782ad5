/*
 * Button click sound using button clip set 0. Before each Play, the clip is cleared whenever a
 * Button component is present but not interactable, so disabled buttons play no clip.
 */
using UnityEngine;
using UnityEngine.UI;

public class TCButtonAudioSource : TCAudioSource
{
    protected TCAudioManager.ButtonAudio m_ButtonAudio;
    protected Button m_Button;
    public TCButtonAudioSource(GameObject obj)
        :base(obj)
    {
        m_ButtonAudio = Singleton<TCAudioManager>.Instance.GetButtonAudio(0);
        m_AudioSource.clip = m_ButtonAudio.click;
        m_Button = gameObject.GetComponent<Button>();
    }

    protected override void SetAudioClip()
    {
        if (m_Button != null && !m_Button.interactable)
        {
            m_AudioSource.clip = null;
        }
        else
        {
            m_AudioSource.clip = m_ButtonAudio.click;
        }
    }
}
