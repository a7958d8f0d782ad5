/*
 * Hosts a level's rooms inside a scrollable content panel and runs the fade used when switching
 * rooms. afterCreate must run first. It finds the viewport, content, ScrollRect and background
 * image that the other methods use, and routes scroll changes to OnDrag. SetSize sizes the view
 * and content, and OnDrag then keeps scrolling within a small overscroll margin. Rooms and objects
 * go under the content, or under the current room of the level given to SetLevel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.UI
{
    public class UILevelContent : UIWindow
    {
        private RectTransform m_ViewPort;
        private RectTransform m_Content;
        private ScrollRect m_ScrollRect;
        private Image m_bg;

        private Image m_Frontgound = null;
        public ScrollRect scrollRect { get { return m_ScrollRect; } }
        /// <summary>
        /// Looked up from the UI manager's root on first access and then cached. This image fades
        /// over the level and catches clicks during a room switch.
        /// </summary>
        public Image frontground
        {
            get
            {
                if (m_Frontgound == null)
                {
                    m_Frontgound = Singleton<UIManager>.Instance.uiRoot.levelFrontgound;
                }
                return m_Frontgound;
            }
        }
        public Vector2 position { get { return rectTransform.anchoredPosition; } }

        protected TCLevel m_Level = null;
        private float m_width;
        private float m_height;

        /// <summary>
        /// Always takes child 0 because each pass removes that child from the content, so the loop
        /// ends when the content is empty. The background is only detached, not destroyed, and is
        /// reparented afterwards so it survives the clear. Also drops any scroll lock.
        /// </summary>
        public void Clear()
        {
            while (m_Content.childCount > 0)
            {
                var t = m_Content.GetChild(0);
                if (t == m_bg.transform)
                {
                    t.SetParent(null);
                }
                else
                {
                    t.SetParent(null);
                    GameObject.Destroy(t.gameObject);
                }
            }
            m_bg.transform.SetParent(m_Content.transform, false);
            m_bLockScrollPosition = false;
            
        }

        public void AddChild(Transform child)
        {
            child.SetParent(m_Content.transform, false);
        }

        /// <summary>
        /// The view size and position are set to fixed values whatever w and h are. The arguments
        /// only decide which axes scroll and how big the content is. For example, w=1000 and h=2000
        /// turn horizontal scrolling off and vertical scrolling on, and make the content 1293.5 by
        /// 2000.
        /// </summary>
        public void SetSize(float w, float h)
        {
            m_width = 1293.5f;
            m_height = 957.3f;
            rectTransform.sizeDelta = new Vector2(m_width, m_height);
            rectTransform.anchoredPosition = new Vector2(303.7f, -33.84998f);
            if (h <= m_height)
            {
                m_ScrollRect.vertical = false;
            }
            else
            {
                m_ScrollRect.vertical = true;
            }
            if (w <= m_width)
            {
                m_ScrollRect.horizontal = false;
            }
            else 
            {
                m_ScrollRect.horizontal = true;
            }
            if (h < m_height)
            {
                h = m_height;
            }
            if(w < m_width)
            {
                w = m_width;
            }

            m_Content.sizeDelta = new Vector2(w, h);
            // (0,1) is the top-left corner, which matches the top-left anchors set below.
            m_ScrollRect.normalizedPosition = new Vector2(0.0f, 1.0f);

            m_Content.anchorMax = new Vector2(0.0f, 1.0f);
            m_Content.anchorMin = new Vector2(0.0f, 1.0f);
            // Overscroll margins that OnDrag allows beyond the 0..1 normalized range.
            m_HorizontalMax = 0.026f;
            m_VerticalMax = 0.016f;

            m_bg.rectTransform.anchoredPosition = new Vector2(0f, 0f);
            // The background is stretched to cover the whole content.
            m_bg.rectTransform.sizeDelta = m_Content.sizeDelta;
        }

        public void SetLevel(TCLevel level)
        {
            m_Level = level;
        }
        public void AddRoom(TCRoom room)
        {
            if (room != null)
            {
                room.transform.SetParent(m_Content,false);

                // Index uses the content's child count, so the room stays above the background.
                room.transform.SetSiblingIndex(m_Content.childCount - 1);
            }
        }
        /// <summary>
        /// Requires SetLevel to have given a level with a current room. Transform.Find with a bare
        /// name checks only direct children, so an object whose name is already there is not
        /// attached again.
        /// </summary>
        public void AttackObjectToContent(Transform obj)
        {   
            if (m_Level.curRoom.transform.Find(obj.gameObject.name) == null)
            {
                obj.SetParent(m_Level.curRoom.transform,false);
            }
        }

        protected override void afterCreate()
        {
            m_ViewPort = transform.FindChild("Viewport").GetComponent<RectTransform>();
            m_Content = m_ViewPort.FindChild("Content").GetComponent<RectTransform>();
            m_ScrollRect = GetComponent<ScrollRect>();
            m_bg = this.GetChildComponent<Image>("Background", m_Content.gameObject);
            m_ScrollRect.onValueChanged.AddListener((Vector2 vec) =>
            {
                OnDrag(vec);
            });
        }

        /// <summary>
        /// Clamps each axis to the range -max to 1+max. With a vertical max of 0.016, the vertical
        /// position stays between -0.016 and 1.016. If a lock is set and both axes are within 0.1
        /// of it, the view snaps exactly onto the lock position.
        /// </summary>
        void OnDrag(Vector2 vec)
        {
            if (m_ScrollRect.verticalNormalizedPosition < -m_VerticalMax)
            {
                m_ScrollRect.verticalNormalizedPosition = -m_VerticalMax;
            }
            else if (m_ScrollRect.verticalNormalizedPosition > 1.0f + m_VerticalMax)
            {
                m_ScrollRect.verticalNormalizedPosition = 1.0f + m_VerticalMax;
            }
            if (m_ScrollRect.horizontalNormalizedPosition < -m_HorizontalMax)
            {
                m_ScrollRect.horizontalNormalizedPosition = -m_HorizontalMax;
            }
            else if (m_ScrollRect.horizontalNormalizedPosition > 1.0f + m_HorizontalMax)
            {
                m_ScrollRect.horizontalNormalizedPosition = 1.0f + m_HorizontalMax;
            }
            if (m_bLockScrollPosition && (Mathf.Abs(m_ScrollRect.verticalNormalizedPosition - m_LockPosition.y) < 0.1) && (Mathf.Abs(m_ScrollRect.horizontalNormalizedPosition - m_LockPosition.x) < 0.1))
            {
                m_ScrollRect.normalizedPosition = m_LockPosition;
            }
        }

        protected bool m_bLockScrollPosition = false;
        protected Vector2 m_LockPosition;
        protected float m_VerticalMax;
        protected float m_HorizontalMax;

        #region 房间切换位移效果
        protected bool m_bSwitchRoomNow = false;
        public bool switchRoomNow { get { return m_bSwitchRoomNow; } }
        protected int m_TargetRoomId = 0;
        /// <summary>
        /// Starts the room-switch fade. The front image catches raycasts, and switchRoomNow stays
        /// true until the fade out finishes. InvokeRepeating and CancelInvoke name the animation
        /// methods by string, so renaming those methods breaks the fade.
        /// </summary>
        public void EnterRoomAnimation(int id)
        {
            m_bSwitchRoomNow = true;
            frontground.raycastTarget = true;
            m_TargetRoomId = id;
            InvokeRepeating("FateInAnimation", 0.0f, 0.01f);
        }
        /// <summary>
        /// Adds 0.01 alpha every 0.01 seconds, which takes about 100 ticks from transparent to
        /// opaque. At full opacity the alpha is pinned to 1, the level switches room while hidden,
        /// and the fade out starts 0.3 seconds later.
        /// </summary>
        void FateInAnimation()
        {
            var cl = frontground.color;
            cl.a += 0.01f;
            frontground.color = cl;
            if (cl.a >= 1.0f)
            {
                cl.a = 1.0f;
                frontground.color = cl;
                CancelInvoke("FateInAnimation");
                m_Level.SwitchRoom(m_TargetRoomId);
                InvokeRepeating("FateOutAnimation", 0.3f, 0.01f);
            }
        }
        /// <summary>
        /// Mirrors the fade in. When alpha reaches zero it stops catching raycasts and clears the
        /// switching flag.
        /// </summary>
        void FateOutAnimation()
        {
            var cl = frontground.color;
            cl.a -= 0.01f;
            frontground.color = cl;
            if (cl.a <= 0.0f)
            {
                cl.a = 0.0f;
                frontground.color = cl;
                CancelInvoke("FateOutAnimation");
                frontground.raycastTarget = false;
                m_bSwitchRoomNow = false;
            }
        }
        #endregion

        /// <summary>
        /// The lock only acts in OnDrag, once the view comes within 0.1 of pos on both axes.
        /// </summary>
        public void LockScrollPosition(Vector2 pos)
        {
            m_bLockScrollPosition = true;
            m_LockPosition = pos;
        }

        public void UnlockScrollPosition()
        {
            m_bLockScrollPosition = false;
        }
    }
}
