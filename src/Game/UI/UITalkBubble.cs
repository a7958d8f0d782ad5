/*
 * Shows a speech bubble beside an actor's cell, holding either a sprite or a text message, and
 * closes it after a given time or on click. beforeOpen fills the content, picks one of four cell
 * corners from the room around the cell on screen, places the bubble there and schedules CloseMe.
 * The first Update after creation sizes the bubble from its content plus corner-specific padding,
 * and each Update keeps it on the cell. Closing unregisters it from the static list, tells the
 * actor its talk finished and destroys the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
namespace Game.UI
{
    public class UITalkBubble : UIWindow
    {
        /// <summary>
        /// Which corner of the actor's cell the bubble is pinned to; it also sets anchors, pivot,
        /// sprite and padding.
        /// </summary>
        public enum AlignMode
        {
            LeftTop,
            RightTop,
            LeftBottom,
            RightBottom,
        }
        ContentSizeFitter m_Fitter;
        Text m_Text;
        Image m_Image;

        bool m_IsOpen = false;
        float m_Time;
        public Sprite leftTopSprite;
        public Sprite rightTopSprite;
        public Sprite leftBottomSprite;
        public Sprite righttBottomSprite;

        /// <summary>
        /// Shared by every bubble; beforeClose removes each closing one.
        /// </summary>
        public static List<UITalkBubble> allTalkBubbles = new List<UITalkBubble>();

        bool m_bCreate = false;
        TCActor m_Actor = null;
        protected AlignMode m_AlignModel = AlignMode.LeftTop;

        /// <summary>
        /// Padding around the content: x plus width widen it, y plus height heighten it. LeftTop
        /// adds 125 width and 100 height and offsets the content x by (25−100)/4 = −18.75.
        /// </summary>
        Rect m_BorderSize
        {
            get
            {
                switch (m_AlignModel)
                {
                    case AlignMode.LeftTop:
                        return new Rect(25f, 25f, 100f, 75f);
                    case AlignMode.RightTop:
                        return new Rect(100f, 25f, 25f, 75f);
                    case AlignMode.LeftBottom:
                        return new Rect(25f, 75f, 100f, 25f);
                    case AlignMode.RightBottom:
                        return new Rect(100f, 75f, 25f, 25f);
                    default:
                        return new Rect();
                }
            }
        }

        /// <summary>
        /// RemoveAll predicate; UnityEngine.Object's == also counts destroyed bubbles as null, so
        /// they are dropped before Close.
        /// </summary>
        static bool Comp(UITalkBubble bublle)
        {
            if(bublle == null)
            {
                return true;
            }
            return false;
        }

        public static void CloseAllTalkBubles()
        {
            // Close triggers beforeClose, which removes the bubble from this list during the loop,
            // so the loop runs from the end to keep the remaining indices valid.
            try
            {
                allTalkBubbles.RemoveAll(Comp);
                for (int i = allTalkBubbles.Count - 1; i >= 0; --i)
                {
                    if(allTalkBubbles[i] != null)
                    {
                        allTalkBubbles[i].Close();
                    }
                }
            }
            catch(Exception e)
            {
                Debug.LogError(e.Message);
            }
        }

        protected override void beforeClose()
        {
            // Only a bubble that finished afterCreate is unregistered, reported and destroyed;
            // since its GameObject is destroyed, a closed bubble cannot be reopened.
            if (m_bCreate)
            {
                allTalkBubbles.Remove(this);
                if(m_Actor !=null)
                {
                    m_Actor.OnTalkFinish();
                }
                base.beforeClose();
                if (gameObject != null)
                {
                    GameObject.Destroy(gameObject);
                }
            }
        }

        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            try
            {
                m_AlignModel = AlignMode.RightTop;
                Sprite sprite = param1 as Sprite;
                
                // A Sprite shows the image and hides the text; otherwise param1 must be a string
                // or the cast throws into the catch, which closes.
                if (sprite != null)
				{
					m_Image.sprite = sprite;
					m_Image.SetNativeSize();
                    m_Text.enabled = false;
                }
				else
				{
					string message = (string)param1;
					m_Text.text = message;
					m_Image.enabled = false;
				}

               
                // param2 must be a TCActor and param3 a boxed float; a wrong type, or a null actor
                // at the cell check, also ends in the catch.
                m_Actor = (TCActor)param2;
				m_Time = (float)param3;

				// Text wider than 400 wraps at a fixed width of 400 with height left to the
				// fitter; SetSize uses the same cap.
				if(m_Image.sprite == null && m_Text.preferredWidth>400f){
					m_Fitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
					m_Fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
					m_Text.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,400);
				}

                if(m_Actor.cell == null)
                {
                    Close();
                    return false;
                }
                SetAlignModel();
                UpdatePosition();
                // Schedules CloseMe by name after m_Time seconds.
                Invoke("CloseMe",m_Time);
                return true;
            }
            catch(Exception e)
            {
                Debug.LogError(e);
                Close();
                return false;
            }
        }

        private void SetAlignModel()
        {
            UIRoot root = Singleton<UIManager>.Instance.uiRoot;
            UILevelContent content = Singleton<TCChapterManager>.Instance.curChapter.levelContent;
            Vector2 pos = m_Actor.cell.transform.TransformDirection(m_Actor.cell.transform.position);
            // The cell position is projected to screen pixels with the main camera, then divided
            // by compressRotio into UI units.
            Vector2 world = RectTransformUtility.WorldToScreenPoint(Camera.main, pos);

            pos = new Vector2(world.x / root.compressRotio, world.y / root.compressRotio);

            float borderLeft = pos.x;
            float borderRight = borderLeft + m_Actor.cell.rectTransform.rect.width;
            float borderTop = pos.y;
            float borderBottom = borderTop - m_Actor.cell.rectTransform.rect.height;

            // Left room is measured from the level content's left edge, right room from the screen
            // edge. With ratio 1, screen 1280, content 960 and a 100-wide cell at x 900: 580 beats
            // 280, so LeftTop.
            if(borderLeft - (Screen.width / root.compressRotio - content.width)
                > Screen.width / root.compressRotio - borderRight)
            {
                m_AlignModel = AlignMode.LeftTop;
            }
            else
            {
                m_AlignModel = AlignMode.RightTop;
            }
            // More room below than above picks the lower corner; a cell with top 300 and height
            // 100 on a 720 screen has 200 below versus 420 above, so it stays on top.
            if(borderBottom
                > Screen.height / root.compressRotio - borderTop)
            {
                if(m_AlignModel == AlignMode.LeftTop)
                {
                    m_AlignModel = AlignMode.LeftBottom;
                }
                else
                {
                    m_AlignModel = AlignMode.RightBottom;
                }
            }
            
            // The pivot is the bubble corner touching the cell, so it grows away from it: LeftTop
            // up-left, RightTop up-right, LeftBottom down-left, RightBottom down-right.
            switch(m_AlignModel)
            {
                case AlignMode.LeftTop:
                    rectTransform.anchorMin = new Vector2(1f, 0f);
                    rectTransform.anchorMax = new Vector2(1f, 0f);
                    rectTransform.pivot = new Vector2(1f, 0f);
                    sprite = leftTopSprite;
                    break;
                case AlignMode.RightTop:
                    sprite = rightTopSprite;
                    rectTransform.anchorMin = new Vector2();
                    rectTransform.anchorMax = new Vector2();
                    rectTransform.pivot = new Vector2();
                    break;
                case AlignMode.LeftBottom:
                    sprite = leftBottomSprite;
                    rectTransform.anchorMin = new Vector2(1f, 1f);
                    rectTransform.anchorMax = new Vector2(1f, 1f);
                    rectTransform.pivot = new Vector2(1f, 1f);
                    break;
                case AlignMode.RightBottom:
                    sprite = righttBottomSprite;
                    rectTransform.anchorMin = new Vector2(0f, 1f);
                    rectTransform.anchorMax = new Vector2(0f, 1f);
                    rectTransform.pivot = new Vector2(0f, 1f);
                    break;
                default:
                    break;
            }
        }

        void Update()
        {

            if(!m_bCreate)
            {
                return;
            }
            // Sizing runs once, on the first Update after creation; m_IsOpen is never reset
            // because closing destroys the bubble.
            if (!m_IsOpen)
            {
                SetSize();
                m_IsOpen = true;
            }
            if(m_Actor!=null && m_Actor.cell != null)
            {
                UpdatePosition();
            }
        }

        //预制体尺寸改变后小尺寸会改变预制体的大小，所以现在限制一下小尺寸
        private void SetSize()
        {
            // Image width comes from SetNativeSize in beforeOpen; text uses its preferred width
            // capped at 400. A 520-wide text with RightTop gives 400+100+25 = 525 width, text
            // height +100, content shifted (100−25)/4 = 18.75 right.
            float witdh = 0f;
            if (m_Image.sprite != null)
            {
                witdh = m_Image.rectTransform.sizeDelta.x;
            }
            else
            {
                witdh = m_Text.preferredWidth;
                if (witdh > 400f)
                {
                    witdh = 400f;
                }
            }
            if (m_Image.sprite != null)
            {
                
                Vector2 size = new Vector2(witdh + m_BorderSize.x + m_BorderSize.width,
                 m_Image.rectTransform.rect.height + m_BorderSize.y + m_BorderSize.height);
                rectTransform.sizeDelta = size;
                m_Image.rectTransform.anchoredPosition = new Vector2((m_BorderSize.x - m_BorderSize.width)/4,0);
              
            }
            else
            {
                Vector2 size = new Vector2(witdh + m_BorderSize.x + m_BorderSize.width,
                m_Text.rectTransform.rect.height + m_BorderSize.y + m_BorderSize.height);
                rectTransform.sizeDelta = size;
                m_Text.rectTransform.anchoredPosition = new Vector2((m_BorderSize.x - m_BorderSize.width) / 4, 0);
               

            }
        }

        private void UpdatePosition()
        {
            // Treats the cell's position as its left-top corner and reaches the other edges
            // through its rect size; the bubble's pivot lands on the chosen corner.
            float borderLeft = m_Actor.cell.transform.position.x;
            float borderRight = borderLeft + m_Actor.cell.rectTransform.rect.width;
            float borderTop = m_Actor.cell.transform.position.y;
            float borderBottom = borderTop - m_Actor.cell.rectTransform.rect.height;

            switch (m_AlignModel)
            {
                case AlignMode.LeftTop:
                    transform.position = new Vector2(borderLeft, borderTop);
                    break;
                case AlignMode.RightTop:
                    transform.position = new Vector2(borderRight, borderTop);
                    break;
                case AlignMode.LeftBottom:
                    transform.position = new Vector2(borderLeft, borderBottom);
                    break;
                case AlignMode.RightBottom:
                    transform.position = new Vector2(borderRight, borderBottom);
                    break;
                default:
                    break;
            }
        }

        void CloseMe()
        {
            Close();
        }

        protected override void afterCreate()
        {
            m_Text = GetChildComponent<Text>("Text");
            m_Fitter = GetChildComponent<ContentSizeFitter>("Text");
            m_Image = GetChildComponent<Image>("Image");
            m_bCreate = true;
        }

        protected override void regWndFunction()
        {
            // Clicking the bubble closes it early.
            _registerEvent(UIEventProcess.UIEvent.Click, this.gameObject, OnClose);
        }

        void OnClose(GameObject go, UnityEngine.EventSystems.BaseEventData evenData)
        {
            Close();
        }
    }
}
