/*
 * Rotating button placed among a 5×5 ball matrix that turns the eight balls around it. m_BallQueue
 * lists those neighbours clockwise from the top-left (TL, T, TR, R, BR, B, BL, L). Transport
 * rotates that list by one, writes it back into the shared matrix and repositions the balls, while
 * Update eases the button's own z rotation by 90 degrees. Left and right clicks go to
 * TCGameTransport.OnClick. SetData must run before Initialize, because UpdateBallList reads the
 * row and column.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIGameTransportButton : Image, IPointerClickHandler,IPointerEnterHandler, IPointerExitHandler
{
    // Protected Variables
    protected int m_Row;
    protected int m_Col;

    private List<UIGameTransportBall> m_BallQueue = new List<UIGameTransportBall>();
    protected Vector3 m_TargetRotation;
    protected bool m_isAnimation = false;

    private TCGameTransport m_Game;
    private UIGameTransportBall[,] m_BallMatirx;
    private float m_curZ;
    //----------------------------------------------------------------

    // Properties
    public bool isTransporting
    {
        // True while any of the eight ring balls is still gliding to its new cell.
        get
        {
            foreach(UIGameTransportBall b in m_BallQueue)
            {
                if(b.isMoving)
                {
                    return true;
                }
            }
            return false;
        }
    }
	//----------------------------------------------------------------

	// Wakes
	protected override void Awake ()
	{
        base.Awake();

    }
    //----------------------------------------------------------------

    // Works
    public void Initialize(UIGameTransportBall[,] mat, TCGameTransport g)
    {
        m_BallMatirx = mat;

        m_Game = g;
        UpdateBallList();
    }

    void Update()
    {
        if (m_isAnimation)
        {
            if (Vector3.Distance(m_TargetRotation, transform.eulerAngles) < 1f)
            {
                transform.eulerAngles = m_TargetRotation;
                m_isAnimation = false;
            }
            else
            {
                m_curZ = Mathf.Lerp(m_curZ, m_TargetRotation.z, Time.deltaTime * 6);
                Vector3 cur = transform.eulerAngles;
                cur.z = m_curZ;
                transform.eulerAngles = cur;
            }
        }
    }

    public void SetData(int x, int y)
    {
        m_Row = x;
        m_Col = y;

        float w = rectTransform.rect.width;
        float h = rectTransform.rect.height;
        Vector2 pos = new Vector2(h*0.5f + y * h, w * -0.5f - w * x);
        rectTransform.anchoredPosition = pos;
    }

    public void Transport(PointerEventData.InputButton b,bool anim)
    {
        Vector3 rot = transform.eulerAngles;

        if(b == PointerEventData.InputButton.Left)
        {
            // 右旋
            UIGameTransportBall tmp = m_BallQueue[7];
            m_BallQueue.RemoveAt(7);
            m_BallQueue.Insert(0, tmp);
            m_curZ = rot.z;
            rot.z -= 90;
        }
        else
        {
            // 左旋
            UIGameTransportBall tmp = m_BallQueue[0];
            m_BallQueue.Remove(tmp);
            m_BallQueue.Add(tmp);
            m_curZ = rot.z;
            rot.z += 90;
        }

        // These writes need m_Row and m_Col between 1 and 3, so that all eight neighbours stay
        // inside the matrix. A button at (2,2) owns cells (1,1) to (3,3) except (2,2).
        m_BallMatirx[m_Row - 1, m_Col - 1] = m_BallQueue[0];
        m_BallMatirx[m_Row - 1, m_Col] = m_BallQueue[1];
        m_BallMatirx[m_Row - 1, m_Col + 1] = m_BallQueue[2];
        m_BallMatirx[m_Row, m_Col + 1] = m_BallQueue[3];
        m_BallMatirx[m_Row + 1, m_Col + 1] = m_BallQueue[4];
        m_BallMatirx[m_Row + 1, m_Col] = m_BallQueue[5]; 
        m_BallMatirx[m_Row + 1, m_Col - 1] = m_BallQueue[6];
        m_BallMatirx[m_Row, m_Col - 1] = m_BallQueue[7];

        // Every non-null ball in the whole 5×5 grid gets SetData again, not just the eight that
        // moved.
        for(int i = 0; i<5; i++)
        {
            for(int l = 0; l<5; l++)
            {
                if(m_BallMatirx[i,l] != null)
                {
                    m_BallMatirx[i, l].SetData(i, l, anim);
                }
            }
        }

        // With anim, the balls glide and Update eases the rotation toward rot. Without it, both
        // snap immediately.
        m_isAnimation = anim;
        if (!m_isAnimation)
        {
            transform.eulerAngles = rot;
        }
        else
        {
            m_TargetRotation = rot;
        }
    }

    public void UpdateBallList()
    {
        m_BallQueue.Clear();

        m_BallQueue.Add(m_BallMatirx[m_Row - 1, m_Col - 1]);
        m_BallQueue.Add(m_BallMatirx[m_Row - 1, m_Col]);
        m_BallQueue.Add(m_BallMatirx[m_Row - 1, m_Col + 1]);
        m_BallQueue.Add(m_BallMatirx[m_Row, m_Col + 1]);
        m_BallQueue.Add(m_BallMatirx[m_Row + 1, m_Col + 1]);
        m_BallQueue.Add(m_BallMatirx[m_Row + 1, m_Col]);
        m_BallQueue.Add(m_BallMatirx[m_Row + 1, m_Col - 1]);
        m_BallQueue.Add(m_BallMatirx[m_Row, m_Col - 1]);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        
        // Middle clicks are ignored; left and right clicks choose the turn direction via
        // Transport's button argument.
        if (eventData.button != PointerEventData.InputButton.Middle)
        {
            this.m_Game.OnClick(this, eventData);
        }

    }

    public void OnPointerExit(PointerEventData eventData)
    {
       
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        
    }

  
}
