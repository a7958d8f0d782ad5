/*
 * Drives the tiling and offset of three mask textures on the Image's material from an
 * inspector-editable size and position. Each mask keeps its last applied size and position and
 * rewrites the material only when one of them changes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class NewBehaviourScript : MonoBehaviour
{
    private Material m_mat;
    private Image m_Bg;

    /// <summary>
    /// Handles one mask texture property. The tiling comes from the image width and height and a
    /// size in pixels; the offset keeps the mask centred and then shifts it by the position.
    /// </summary>
    [Serializable]
    public class Data
    {
        protected Material m_mat;
        private float m_width;
        private float m_height;

        [HideInInspector]
        public bool trigger=false;
 
        [HideInInspector]
        private string m_Name;


        private float m_Ratio;
        private float m_OldSize;
        private Vector2 m_OldPos;

        public Vector2 position = new Vector2();
        public float size = 100.0f;
        

        public Data(Material mat,string name,float w,float h)
        {
            m_width = w;
            m_height = h;
            m_mat = mat;
            m_Name = name;
            // Width-to-height ratio of the image; GetTitingSize uses it so the mask keeps a square
            // shape.
            m_Ratio = m_width / m_height;
        }

        private Vector2 GetTitingSize(float size)
        {
            // Works out to (width/size, height/size). Example: width 200, height 100 and size 100
            // give ratio 2 and tiling (2, 1).
            return new Vector2(m_width/size, (m_width/ size) / m_Ratio);
        }

        public void Update()
        {
            if (trigger==true)
            {
                // Starts with m_OldSize at 0, so the first Update with size 100 always applies.
                if (size == m_OldSize && m_OldPos == position)
                {

                }
                else
                {
                    m_OldSize = size;
                    m_OldPos = position;
                    Vector2 v = GetTitingSize(size);
                    m_mat.SetTextureScale(m_Name, v);

                    // The (v-1)*-0.5 term centres the scaled mask, and the second term moves it by
                    // position in pixels. Example: v=(2,1) with position (0,0) gives offset (-0.5,
                    // 0).
                    float x = (v.x-1)*-0.5f-(v.x * position.x/m_width);
                    float y = (v.y-1) * -0.5f - (v.y * position.y /m_height);
                    m_mat.SetTextureOffset(m_Name, new Vector2(x, y));
                }
            }
        }
    }

    public Data Mask_1;
    public Data Mask_2;
    public Data Mask_3;

    /// <summary>
    /// Replaces any inspector-assigned masks with new ones built from the image's rect size, and
    /// enables all three.
    /// </summary>
    void Awake()
    {
        m_Bg = GetComponent<Image>();
        m_mat = m_Bg.material;
        float w = m_Bg.rectTransform.rect.width;
        float h = m_Bg.rectTransform.rect.height;

        Mask_1 = new Data(m_mat, "_Mask_1", w, h);
        Mask_1.trigger = true;
        Mask_2 = new Data(m_mat, "_Mask_2", w, h);
        Mask_2.trigger = true;
        Mask_3 = new Data(m_mat, "_Mask_3", w, h);
        Mask_3.trigger = true;
    }

    void Update()
    {
        Mask_1.Update();
        Mask_2.Update();
        Mask_3.Update();
    }
}
