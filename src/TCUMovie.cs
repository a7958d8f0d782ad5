using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Frame player on the ClickEffect prefab: plays the click-effect frames of one type once on its
/// Image, then hides it.
/// </summary>
[RequireComponent(typeof(Image))]
public class TCUMovie : MonoBehaviour
{
    // 序列帧动画播放频率
    public float m_fSep = 0.05f;
    protected Image m_Bg;
    private List<Sprite> m_SpriteList;
    private int m_curFrame;
    private Vector2 m_DefaultSize;

    /// <summary>
    /// Starts transparent; the prefab's size is kept for effects played without a size.
    /// </summary>
    private void Awake()
    {
        m_Bg = gameObject.GetComponent<Image>();
        m_Bg.color = new Color(1, 1, 1, 0);
        m_Bg.raycastTarget = false;
        m_DefaultSize = m_Bg.rectTransform.sizeDelta;
    }

    /// <summary>
    /// A type with no frames leaves any current playback untouched. A replay restarts from the
    /// first frame.
    /// </summary>
    public void PlayEffect(TCClickEffectManager.ClickType type, Vector2 size = default(Vector2))
    {
        List<Sprite> spriteList = Singleton<TCClickEffectManager>.Instance.GetEffectSpriteList(type);
        if (spriteList == null || spriteList.Count == 0)
        {
            return;
        }
        m_SpriteList = spriteList;
        m_Bg.rectTransform.sizeDelta = size == Vector2.zero ? m_DefaultSize : size;
        CancelInvoke("Run");
        m_curFrame = -1;
        m_Bg.color = Color.white;
        InvokeRepeating("Run", 0, m_fSep);
    }

    private void Run()
    {
        m_curFrame++;
        if (m_curFrame >= m_SpriteList.Count)
        {
            CancelInvoke("Run");
            m_Bg.color = new Color(1, 1, 1, 0);
            return;
        }
        m_Bg.sprite = m_SpriteList[m_curFrame];
    }
}
