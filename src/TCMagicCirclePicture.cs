/*
 * Spawns a short-lived image in the current room showing one of six element sprites, placed at a
 * given local position. Wind, Fire, Water and Earth use single sprites. Light and Dark pick from
 * sprite lists using static indexes read from TCPillarProcess_Level_4. Each instance destroys
 * itself 6 seconds after Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TCMagicCirclePicture : MonoBehaviour {

    protected Image m_Bg;
    public enum SpriteType
    {
        Wind,
        Fire,
        Water,
        Earth,
        Light,
        Dark
    }

    public Sprite windSprite;
    public Sprite fireSprite;
    public Sprite waterSprite;
    public Sprite eatrhSprite;

    public List<Sprite> lightSprite;
    public List<Sprite> darkSprite;

    /// <summary>
    /// 创建一张魔法阵图片
    /// </summary>
    /// <param name="name"></param>
    /// <param name="type"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    public static TCMagicCirclePicture Create(string name, SpriteType type,Vector2 pos)
    {
        // When there is no current room, nothing is instantiated and null is returned, so callers
        // must check the result.
        TCRoom room = Singleton<TCChapterManager>.Instance.curChapter.curLevel.curRoom;
        if (room != null)
        {
            GameObject obj = Resources.Load<GameObject>("Prefab/Effect/MagicCriclePicture");
            obj = Instantiate(obj) as GameObject;
            obj.name = name;

            // m_Bg is already set here because Instantiate runs Awake on an active clone before
            // returning.
            TCMagicCirclePicture p = obj.GetComponent<TCMagicCirclePicture>();
            switch (type)
            {
                case SpriteType.Wind:  p.m_Bg.sprite = p.windSprite; break;
                case SpriteType.Fire: p.m_Bg.sprite = p.fireSprite; break;
                case SpriteType.Water: p.m_Bg.sprite = p.waterSprite; break;
                case SpriteType.Earth: p.m_Bg.sprite = p.eatrhSprite; break; 
                // The static index has to lie within the bounds of lightSprite, and likewise for
                // darkSprite below.
                case SpriteType.Light: p.m_Bg.sprite = p.lightSprite[TCPillarProcess_Level_4.lightIndex]; break;
                case SpriteType.Dark: p.m_Bg.sprite = p.darkSprite[TCPillarProcess_Level_4.darkIndex]; break; 
                // Any other value keeps the prefab's own sprite.
                default: break;
            }
            // worldPositionStays is false, so the local transform is kept while reparenting; pos
            // is then set as the local position.
            p.transform.SetParent(room.transform, false);
            p.m_Bg.rectTransform.localPosition = pos;
            return p;
        }
        return null;
    }



    // Use this for initialization
    void Awake()
    {
        m_Bg = gameObject.GetComponent<Image>();
        // The countdown starts at Awake, so every picture is destroyed 6 seconds after it is
        // created.
        Invoke("Close", 6.0f);
    }

    void Close()
    {
        Destroy(gameObject);
    }
}
