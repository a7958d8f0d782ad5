/*
 * Shows a warning image whose sprite depends on a value and then fades it out. When the value
 * falls below the previous one, SetValue picks one of ten sprites by tenths and makes the image
 * opaque when the sprite changes. It then schedules FadeOutAnimation to start after one second and
 * repeat every 0.1 s. Each tick lowers alpha at a rate set by m_FadeOutSpeed until alpha drops
 * under 0.01. A value of exactly 1 resets the tracking, and rising values only record the new
 * value.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 死亡预警效果
/// </summary>
[RequireComponent(typeof(Image))]
public class TCDeathWarningEffect : MonoBehaviour
{
    protected Image m_Bg;

    /// <summary>
    /// 是否是渐变消失的
    /// </summary>
    private bool m_bIsFadeOut;

    private Sprite m_CurSprite;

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
    /// The last value seen. The sprite only changes when a new value drops below it.
    /// </summary>
    protected float m_OldValue = 1.0f;

    /// <summary>
    /// 死亡预警特效图片
    /// </summary>
    public List<Sprite> m_Sprites = new List<Sprite>();

    /// <summary>
    /// Multiplier on the fade rate. It is overwritten whenever a falling value picks a sprite.
    /// </summary>
    private float m_FadeOutSpeed = 1.0f;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        m_Bg = gameObject.GetComponent<Image>();
        m_Bg.color = new Color(1, 1, 1, 0);
        m_Bg.type = Image.Type.Sliced;
    }

    /// <summary>
    /// Fades the out animation.
    /// </summary>
    private void FadeOutAnimation()
    {
        m_bIsFadeOut = true;

        Color col = new Color();
        col = m_Bg.color;

        // With t = 0.01 × speed, each tick gives alpha ← alpha × (1 − 0.01 × speed). At speed 2,
        // alpha falls from 1 to below 0.01 in about 228 ticks, roughly 23 seconds.
        col.a = Mathf.Lerp(col.a, 0.0f, 0.01f * m_FadeOutSpeed);

        if (col.a < 0.01f)
        {
            //将背景及各种数据复原
            col.a = 0.0f;
            m_Bg.color = col;
            m_bIsFadeOut = false;

            // Stops the repeating tick once the image is fully transparent.
            CancelInvoke("FadeOutAnimation");
        }
        else
        {
            m_Bg.color = col;
        }
    }

    /// <summary>
    /// Sets the value.
    /// </summary>
    /// <param name="v">The v.</param>
    public void SetValue(float v)
    {
        if (v == 1.0f)
        {
            m_OldValue = 1.0f;   //保证再次死亡预警时，能改变图片
			m_FadeOutSpeed = 10;
        }
        else
        {
            // While the player's bRegenForDeath flag is set, this slows a fade already running. A
            // falling value then overrides it in the switch below.
            if (Singleton<TCPlayerManager>.Instance.player.combat.bRegenForDeath)
            {
                m_FadeOutSpeed = 0.2f;
            }
            else if(m_FadeOutSpeed == 0)
            {
                m_FadeOutSpeed = 0.8f;
            }
            // Tenths bucket, e.g. 0.75 gives 7 and 0.05 gives 0.
            int curValue = Mathf.FloorToInt(v * 10);

            if (m_OldValue <= v)
            {
                //保证第一次图片能改变
                m_OldValue = v;
            }
            else
            {
                if (m_bIsFadeOut)
                {
                    CancelInvoke("FadeOutAnimation");

                    m_bIsFadeOut = false;
                }

                if (m_bIsFadeOut == false)
                {
                    // The flag is false at this point, so the fade is rescheduled on every drop
                    // and restarts its one-second delay.
                    InvokeRepeating("FadeOutAnimation", 1, 0.1f);
                }


                m_OldValue = v;
                // Buckets 9 down to 1 map to sprites 0 through 8, with speeds from 3 down to 1.
                // Everything else, including 0, uses sprite 9 at speed 0.8, so m_Sprites needs ten
                // entries. For example, 0.45 gives sprite 5 at speed 1.8.
                switch (curValue)
                {
                    case 9:
                        m_CurSprite = m_Sprites[0];
                        m_FadeOutSpeed = 3;
                        break;

                    case 8:
                        m_CurSprite = m_Sprites[1];
                        m_FadeOutSpeed = 2.8f;
                        break;

                    case 7:
                        m_CurSprite = m_Sprites[2];
                        m_FadeOutSpeed = 2.5f;
                        break;

                    case 6:
                        m_CurSprite = m_Sprites[3];
                        m_FadeOutSpeed = 2.2f;
                        break;

                   

                    case 5:
                        m_CurSprite = m_Sprites[4];
                        m_FadeOutSpeed = 2.0f;
                        break;

                    case 4:
                        m_CurSprite = m_Sprites[5];
                        m_FadeOutSpeed = 1.8f;
                        break;

                    case 3:
                        m_CurSprite = m_Sprites[6];
                        m_FadeOutSpeed = 1.5f;
                        break;
                    case 2:
                        m_CurSprite = m_Sprites[7];
                        m_FadeOutSpeed = 1.2f;
                        break;


                    case 1:
                        m_CurSprite = m_Sprites[8];
                        m_FadeOutSpeed = 1.0f;
                        break;

                    default:
                        m_CurSprite = m_Sprites[9];
                        m_FadeOutSpeed = 0.8f;
                        break;
                }

                // A drop within the same tenth keeps the sprite and the partly faded alpha, and
                // only restarts the fade timer.
                if (m_Bg.sprite != m_CurSprite)
                {
                    m_Bg.sprite = m_CurSprite;
                    m_Bg.color = Color.white;
                }
            }
        }
    }
}
