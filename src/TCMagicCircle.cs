/*
 * Shows a magic-circle image that can be placed on a cell, switched between a selected sprite and
 * its original sprite, and faded in or out. Create instantiates the prefab from Resources and
 * returns its component. Awake records the starting sprite and makes the image transparent. The
 * open and close fades each run on a 0.01 s repeating invoke. Closing deactivates the object, so
 * the same instance can be opened again later.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TCMagicCircle : MonoBehaviour {

    protected Image m_Bg;

    public Sprite selectSprite;
    /// <summary>
    /// Sprite the prefab's Image starts with, captured in Awake so that ActiveMagicCircle can
    /// switch back to it.
    /// </summary>
    protected Sprite m_Sprite;
    public static TCMagicCircle Create( string name)
    {
        GameObject obj = Resources.Load<GameObject>("Prefab/Effect/MagicCircle");
        obj = Instantiate(obj) as GameObject;
        obj.name = name;
        return obj.GetComponent<TCMagicCircle>();
    }

    

	// Use this for initialization
    private void Awake()
    {
        m_Bg = gameObject.GetComponent<Image>();
        // Top-left pivot until AttackToCell switches it to a centre pivot before positioning.
        m_Bg.rectTransform.pivot = new Vector2(0, 1);
        m_Sprite = m_Bg.sprite;
        m_Bg.color = new Color(1, 1, 1, 0);
    }

    /// <summary>
    /// 选中魔法阵 激活
    /// </summary>
    /// <param name="b"></param>
    public void ActiveMagicCircle( bool b)
    {
        if (b)
        {
            m_Bg.sprite = selectSprite;
        }
        else {
            m_Bg.sprite = m_Sprite;
        }
    }


    public void AttackToCell(TCCell cell)
    {

        TCRoom room = Singleton<TCChapterManager>.Instance.curChapter.curLevel.curRoom;
        // worldPositionStays false keeps the local values, so the position set below is relative
        // to the room.
        m_Bg.rectTransform.SetParent(room.transform, false);
        m_Bg.rectTransform.pivot = new Vector2(.5f, .5f);
        Vector2 pos = cell.rectTransform.localPosition;
        // Adding half the width and subtracting half the height moves from the cell's position to
        // its centre, treating that position as the top-left corner.
        pos.x += cell.width * 0.5f;
        pos.y -= cell.height * 0.5f; 
        m_Bg.rectTransform.localPosition = pos;
    }


    public void OpenMagicCircle()
    {
        gameObject.SetActive(true);
        // Cancels any running close fade so that it cannot deactivate the object while this fade
        // raises alpha.
        CancelInvoke();
        InvokeRepeating("OpenAnimation", 0, 0.01f);
    }

    public void CloseMagicCircle()
    {
        CancelInvoke();
        InvokeRepeating("CloseAnimation",0, 0.01f);
    }


    private void OpenAnimation()
    {
        Color color = m_Bg.color;
        // Alpha rises by 0.02 per tick, so a fade from 0 to 1 takes 50 ticks.
        color.a += 0.02f;
        m_Bg.color = color;
        if (color.a >= 1.0f)
        {
            CancelInvoke("OpenAnimation");
        }
    }


    private void CloseAnimation()
    {
        Color color = m_Bg.color;
        color.a -= 0.02f;
        m_Bg.color = color;
        if (color.a <= 0)
        {
            CancelInvoke("CloseAnimation");
            // This only deactivates the object; OpenMagicCircle reactivates the same instance.
            gameObject.SetActive(false);
        }
    }

}
