/*
 * Shows up to 8 level slots as normal or selected sprites, with top and bottom images marking the
 * current level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class UITitleCircle : MonoBehaviour
{
    protected Image m_CurSelectTop;
    protected Image m_CurSelectBottom;
    public List<Sprite> levelSpriteList = new List<Sprite>();
    public List<Sprite> levelSelectSpriteList = new List<Sprite>();
    public List<Sprite> curSelectSpriteList = new List<Sprite>();
    protected List<Image> m_ImageList = new List<Image>();
    void Awake()
    { 
        // Children level_1..level_8 fill indices 0..7, which are the indices SetSelect uses.
        for (int i=1;i<=8;i++)
        {
            m_ImageList.Add(transform.FindChild("level_" + i).GetComponent<Image>());
        }
        m_CurSelectTop = transform.FindChild("CurSelectLevelTop").GetComponent<Image>();
        m_CurSelectBottom = transform.FindChild("CurSelectLevelBottom").GetComponent<Image>();
    }
    /// <summary>
    /// level must be a valid index into m_ImageList and into the sprite list used for that branch.
    /// Selecting also makes the level the current one, so the last call with true decides what the
    /// top and bottom images show.
    /// </summary>
    public void SetSelect(int level,bool b)
    {
        if (b)
        {
            m_ImageList[level].sprite = levelSelectSpriteList[level];
            m_CurSelectTop.sprite = curSelectSpriteList[level];
            m_CurSelectBottom.sprite = curSelectSpriteList[level];
        }
        else
        {
            m_ImageList[level].sprite = levelSpriteList[level];
        }
    }
}
