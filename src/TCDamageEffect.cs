using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Game;

/// <summary>
/// 暴击,浮空，技能播放效果
/// </summary>
[RequireComponent(typeof(Image))]
public class TCDamageEffect : MonoBehaviour
{
    protected Image m_Bg;

    /// <summary>
    /// Gets the bg.
    /// </summary>
    /// <value>
    /// The bg.
    /// </value>
    public Image bg
    {
        get
        {
            return m_Bg;
        }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        m_Bg = gameObject.GetComponent<Image>();
        m_Bg.color = new Color(1, 1, 1, 0);
        m_Bg.type = Image.Type.Sliced;
    }

    protected List<Sprite> m_spriteList;

    /// <summary>
    /// The m_F sep
    /// </summary>
    public float m_fSep = 0.1f;

    protected bool m_Loop = false;

    protected int m_LoopTimes = 0;

    protected int m_Curloop = 0;

    /// <summary>
    /// Resets this instance.
    /// </summary>
    public void Reset()
    {
        Stop();
    }

    /// <summary>
    /// Plays the specified effect identifier.
    /// </summary>
    /// <param name="effectId">The effect identifier.</param>
    /// <param name="isPlayer">if set to <c>true</c> [is player].</param>
    /// <param name="loopTimes">The loop times.</param>
    public void Play(int effectId, bool isPlayer = false, int loopTimes = 4)
    {
        List<Sprite> sprites;
        if (!isPlayer)
        {
            sprites = Singleton<TCEffectManager>.Instance.GetActorEffectSprite(effectId);
        }
        else
        {
            sprites = Singleton<TCEffectManager>.Instance.GetPlayerEffectSprite(effectId);
        }

        // An unknown or empty effect leaves any current playback untouched.
        if (sprites != null && sprites.Count > 0)
        {
            m_spriteList = sprites;
            // Zero or negative loopTimes means play until Stop or Reset.
            if (loopTimes <= 0)
            {
                m_Loop = true;
            }
            else
            {
                m_Loop = false;
            }

            // Stop cancels any earlier repeating Run, so replays do not stack timers; it also
            // hides the image until the alpha is set below.
            Stop();
            m_curFrame = 0;

            m_LoopTimes = loopTimes;

            m_Bg.color = new Color(1, 1, 1, 1);//可见

            m_Curloop = 0;

            reverse = false;

            // Run is invoked by name every m_fSep seconds, starting at once; renaming the method
            // breaks playback.
            InvokeRepeating("Run", 0, m_fSep);
        }
    }

    private int m_curFrame = 0;

    private bool reverse;

    /// <summary>
    /// Plays the animtion.
    /// </summary>
    /// <param name="iFrame">The i frame.</param>
    private void PlayAnimtion(int iFrame)
    {
        if (iFrame >= FrameCount)
        {
            //将背景及各种数据复原
            iFrame = 0;
            m_Bg.color = new Color(1, 1, 1, 0);
        }
        else
        {
            m_Bg.sprite = m_spriteList[iFrame];
            m_curFrame = iFrame;
        }
    }

    /// <summary>
    /// Gets the frame count.
    /// </summary>
    /// <value>
    /// The frame count.
    /// </value>
    public int FrameCount
    {
        get
        {
            if (m_spriteList != null)
            {
                return m_spriteList.Count;
            }
            return 0;
        }
    }

    /// <summary>
    /// Runs this instance.
    /// </summary>
    private void Run()
    {
        // Frames ping-pong. With three sprites and m_curFrame starting at 0, ticks show 1, 2, 2,
        // 1, 0, then 1 again: the end frame repeats at the turn, and one loop counts each time the
        // index drops below 0.
        if (reverse)
        {
            m_curFrame--;
        }
        else
        {
            m_curFrame++;
        }
        // 首先处理正排序到达最大，此时倒排序开始
        if (reverse == false && m_curFrame >= m_spriteList.Count)
        {
            reverse = true;
            m_curFrame = m_spriteList.Count - 1;
        }
        //正倒并在一起的话，这样处理就会出现特效的闪烁停顿，暂时分开处理
        else if (reverse == true && m_curFrame < 0)
        {
            reverse = false;

            m_Curloop++;
            m_curFrame = 1;
            // Checked after the counter moves, so loopTimes 4 gives four passes before stopping.
            if (!m_Loop && m_Curloop >= m_LoopTimes)
            {
                Stop();
                return;
            }
        }

        PlayAnimtion(m_curFrame);
    }

    private void Stop()
    {
        CancelInvoke();

        m_Bg.color = new Color(1, 1, 1, 0);
    }
}
