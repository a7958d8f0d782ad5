/*
 * Image for one ball in the transport puzzle grid. SetData stores its row and column and computes
 * its anchored position, then either places it at once or lets Update glide it there. Each frame
 * Update moves it a deltaTime × 6 fraction of the remaining distance, and snaps it and clears
 * isMoving once within one unit.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameTransportBall : Image
{
    public enum IconType
    {
        Gray = 1,
        Green = 2,
        OrangeLeft = 3,
        OrangeRight = 4,
        Purple = 5,
    }

	// Protected Variables
    protected int m_x;
	protected int m_y;
    private Text m_Text;
    protected bool m_isMoving = false;
    private Vector2 m_targetPos;
    //----------------------------------------------------------------

    // Properties
    public int row
    {
        get { return m_x; }
    }
    public int col
    {
        get { return m_y; }
    }

    public bool isMoving
    {
        get { return m_isMoving; }
    }

    //----------------------------------------------------------------

    // Works
    void Update()
    {
        if (m_isMoving)
        {
            if (Vector2.Distance(rectTransform.anchoredPosition, m_targetPos) <= 1f)
            {
                rectTransform.anchoredPosition = m_targetPos;

                m_isMoving = false;
            }
            else
            {
                rectTransform.anchoredPosition = Vector2.Lerp(rectTransform.anchoredPosition, m_targetPos, Time.deltaTime * 6);
            }
        }
    }

    public void SetData(int x, int y, bool moving)
    {
        if (m_Text == null)
        {
            // The child Text is looked up on the first call and reused afterwards.
            m_Text = GetComponentInChildren<Text>();
        }
        m_x = x;
        m_y = y;

        float w = rectTransform.rect.width;
        float h = rectTransform.rect.height;
        // Columns step by height and rows by negative width, from a half-cell offset. A 50×50 ball
        // at row 1, column 2 lands at (125, -75).
        Vector2 pos = new Vector2(h * 0.5f + y * h, w * -0.5f - w * x);
        if (!moving)
        {
            rectTransform.anchoredPosition = pos;
        }
        else
        {
            m_targetPos = pos;
            m_isMoving = true;
        }
        m_Text.text = x + "，" + y;
    }

    public void SetIcon(int id)
    {
        sprite = Singleton<TCIconManager>.Instance.CreateTransportSprite(id);
    }

    /// <summary>
    /// Only tints the ball green or white; the GameObject's active state is untouched.
    /// </summary>
    public void SetActive(bool b)
    {
        if(b)
        {
            this.color = Color.green;
        }
        else
        {
            this.color = Color.white;
        }
    }
}
