/*
 * Plays a frame-by-frame sprite animation on the required Image, taking frames from spriteList_1
 * or spriteList_2 depending on the id passed to Play. A repeating timer calls Run every m_fSep
 * seconds. Run steps the frame index forward and then backward, so playback goes back and forth.
 * Each return to the start counts one loop, and after m_LoopTimes loops Stop cancels the timer and
 * hides the image. A negative loop count plays endlessly; Stop ignores such plays and only
 * StopInfinite ends them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//用于 播放序列帧
[RequireComponent(typeof(Image))]
public class TCEffectPlayer : MonoBehaviour
{
    // 序列帧动画播放频率
    public float m_fSep = 0.1f;
    /// <summary>
    /// Image this component drives, fetched in Awake; it is shown by setting its colour to white
    /// and hidden by setting alpha to zero, not by disabling it.
    /// </summary>
    protected Image m_Bg;
    public Image bg
    {
        get { return m_Bg; }
    }

    

    /// <summary>
    /// Points at spriteList_1 or spriteList_2, chosen in Play; Run and FrameCount read frames
    /// through it.
    /// </summary>
    private List<Sprite> spriteList = null;


    public List<Sprite> spriteList_1 = new List<Sprite>();
    public List<Sprite> spriteList_2 = new List<Sprite>();


    /// <summary>
    /// Set true on the first Run tick rather than in Play, so it stays false until the timer has
    /// fired once; Stop and StopInfinite clear it.
    /// </summary>
    protected bool m_isPlaying;



    private void Awake()
    {
        m_Bg = gameObject.GetComponent<Image>();
        m_Bg.color = new Color(1, 1, 1, 0);
        m_Bg.type = Image.Type.Filled;
    }

   

    private int m_curFrame;
    private int m_Curloop;
    private int m_LoopTimes;

    /// <summary>
    /// 开始播放序列动画
    /// </summary>
    /// <param name="loopTimes">循环播放次数 如果是 -1 表示 无限次循环播放</param>
    public void Play(int id,int loopTimes =2 )
    {
        //只有当前 或者 当前播放的是 循环播放 则可播放次数  
        if (loopTimes < 0)
        {
            // An endless request starts only when nothing is playing or the current play is
            // counted; an endless play that is already running is left alone.
            if (m_isPlaying == false || m_LoopTimes > 0)
            {
                // Stop cancels only when the previous play was counted (m_LoopTimes > 0), so it
                // has to run before m_LoopTimes is overwritten.
                Stop();
                this.m_LoopTimes = loopTimes;
                m_Curloop = 0;
                // Any id other than 1 selects spriteList_2.
                if (id == 1)
                {
                    spriteList = spriteList_1;
                }
                else
                { 
                    spriteList = spriteList_2;
                }
                if (spriteList != null)
                {
                    // The first Run fires at once and then every m_fSep seconds; the string has to
                    // match the method name Run.
                    InvokeRepeating("Run", 0, m_fSep);
                   
                }
                m_Bg.color = Color.white;
            }
        }
        else {
            Stop();
            this.m_LoopTimes = loopTimes;
            m_Curloop = 0;
            if (id == 1)
            {
                spriteList = spriteList_1;
            }
            else
            {
                spriteList = spriteList_2;
            }

            if (spriteList != null)
            {
                InvokeRepeating("Run", 0, m_fSep);

            }
            m_Bg.color = Color.white;
        }  

    }
    /// <summary>
    /// Direction flag for Run's back-and-forth stepping; Play resets neither it nor m_curFrame, so
    /// a new play continues from the previous frame and direction.
    /// </summary>
    bool reverse;//是否反向


    /// <summary>
    /// 播放序列动画
    /// </summary>
    /// <param name="iFrame"></param>
    private void PlayAnimtion(int iFrame)
    {
        //播放完毕  置零 **非循环播放动画
        if (iFrame >= FrameCount)
        {
            // An index past the end hides the image instead of reading the list, and m_curFrame is
            // left unchanged.
            iFrame = 0;
            m_Bg.color = new Color(1, 1, 1, 0);
        }
        else
        {
            m_Bg.sprite = spriteList[iFrame];
            m_curFrame = iFrame;
        }
    }



    /// <summary>
    /// 序列动画的播放数量
    /// </summary>
    public int FrameCount
    {
        get
        {
            if (spriteList != null)
            {
                return spriteList.Count;
            }
            return 0;
        }
    }


    /// <summary>
    /// 定时器run
    /// </summary>
    private void Run()
    {
        //播放动画
        m_isPlaying = true;
        //下一帧动画
        if (reverse) // 反转 
        {
            m_curFrame--;
        }
        else
        {
            m_curFrame++;
        }
        // Example with 3 sprites starting at frame 0: the ticks show 1 and 2; then 3 overflows,
        // reverses and shows 2 again; then 1 and 0; then -1 switches forward, counts a loop and
        // shows 1. The end frame therefore shows twice per pass.
        if (reverse == false && m_curFrame >= spriteList.Count)
        {
            reverse = true;
            m_curFrame = spriteList.Count - 1; //最后一帧
        }
        else if (reverse == true && m_curFrame < 0)
        {
            reverse = false;
            m_Curloop += 1;
            m_curFrame = 1; //第二帧

            // Only counted plays end here; with loopTimes 2, Stop runs when the second return to
            // the start completes, before that frame is drawn.
            if (m_LoopTimes > 0 && m_Curloop >= m_LoopTimes)
            {
                Stop();
                return;
            }

        }
        PlayAnimtion(m_curFrame);


    }


    private void Stop()
    {
        // Endless plays are ignored here and can be ended only through StopInfinite.
        if (m_LoopTimes > 0)
        {
            m_isPlaying = false;
            CancelInvoke();
            m_Bg.color = new Color(1, 1, 1, 0);
        }
    }
    public void StopInfinite()
    {
        if (m_LoopTimes < 0)
        {
            m_isPlaying = false;
            CancelInvoke();
            m_Bg.color = new Color(1, 1, 1, 0);
        }
    }
}
