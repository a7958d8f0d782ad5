/*
 * Switches from the main camera to a story camera and fades a child sprite named black from its
 * current alpha to clear. Awake finds both cameras by tag, turns off the story camera and starts
 * the fade. Begin activates this object and the story camera, turns off the main camera, and
 * starts polling the UI loading screen every 0.01 s. Finish swaps the cameras back and then calls
 * finishDelagete if one is set.
 */
using UnityEngine;
 

public class TCStoryAnimation : MonoBehaviour
{
    public delegate void FinsihDelegate();
    public FinsihDelegate finishDelagete;

    private Camera m_MainCamera;
    private Camera m_StoryCamera;
    private SpriteRenderer m_Black;
 


    void Awake()
    {
        m_MainCamera = GameObject.FindGameObjectWithTag(Tags.mainCamera).GetComponent<Camera>();
        m_StoryCamera = GameObject.FindGameObjectWithTag(Tags.storyCamera).GetComponent<Camera>();
        // Requires a child named black with a SpriteRenderer; its alpha is the fading cover.
        m_Black = transform.FindChild("black").GetComponent<SpriteRenderer>();
        m_StoryCamera.gameObject.SetActive(false);
        // The fade starts as soon as Awake runs, not when Begin is called.
        m_bFadeIn = true;
        m_bFadeOut = false;
    }
    private bool m_bFadeIn = false;
    private bool m_bFadeOut = false;


    void Update()
    {
        if (m_bFadeIn)
        {
            float a = m_Black.color.a;
            // At 0.2 alpha per second, a fully opaque cover clears in 5 seconds.
            a -= Time.deltaTime * 0.2f;
            if (a <= 0)
            {
                a = 0;
                m_Black.color = new Color(0, 0, 0, 0);
                m_bFadeIn = false;
            }
            else
            {
                m_Black.color = new Color(0, 0, 0, a);
            }
        }
        else if (m_bFadeOut)
        {
        }
    }
    /// <summary>
    /// 开始播放 动画 
    /// </summary>
    public void Begin()
    {
        gameObject.SetActive(true);
        m_StoryCamera.gameObject.SetActive(true);
        m_MainCamera.gameObject.SetActive(false);
        InvokeRepeating("CheckLoadingAnimation", 0, 0.01f);
    }
    void CheckLoadingAnimation()
    {
        if(!Singleton<Game.UI.UIManager>.Instance.uiLoading.isShow)
        {
        }
    }

    /// <summary>
    /// 动画播放完成 
    /// </summary>
    void Finish()
    {
        m_StoryCamera.gameObject.SetActive(false);
        m_MainCamera.gameObject.SetActive(true);

        if (finishDelagete != null)
        {
            finishDelagete();
        }
    }
}
