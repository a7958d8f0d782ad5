/*
 * Image viewer window. beforeOpen takes a Sprite in param1 and shows it at native size, after
 * which the window can be dragged with the pointer. The offset captured at drag start keeps the
 * image from jumping under the cursor. Each axis stops following once it would leave the screen by
 * more than 100 pixels. BtnBack clears the sprite and closes; Escape closes without clearing it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.UI
{
    public class UIImageBrowser : UIWindow
    {
        public static UIImageBrowser instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = Singleton<UIManager>.Instance.GetUI<UIImageBrowser>();
                }
                return m_Instance;
            }
        }
        private static UIImageBrowser m_Instance;
        // Private Variables
        protected Vector3 m_Pos;
        //----------------------------------------------------------------

        // Regist
        protected override void regWndFunction()
        {
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnBack", OnBack);
            _registerEvent(UIEventProcess.UIEvent.BeginDrag, gameObject, OnBeginDrag);
            _registerEvent(UIEventProcess.UIEvent.Drag, gameObject, OnDrag);
            _registerEvent(UIEventProcess.UIEvent.EndDrag, gameObject, OnEndDrag);
        }

        protected override void afterCreate()
        {
            m_Instance = this;
        }

        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            // Refuses to open when already visible, or when param1 is not a Sprite (null
            // included).
            if(isShow || param1 as Sprite == null)
            {
                return false;
            }

            sprite = param1 as Sprite;
            SetNativeSize();
            return true;
        }
        //----------------------------------------------------------------

        // Events
        private void OnBeginDrag(GameObject go, BaseEventData evenData)
        {
            // Offset from the pointer's world point to the window position. Every OnDrag call
            // reuses it.
            m_Pos = transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        private void OnDrag(GameObject go, BaseEventData evenData)
        {
            Vector3 newPos = m_Pos + Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 screenPos = Camera.main.WorldToScreenPoint(newPos);

            // An axis whose new screen coordinate lies more than 100 pixels outside the screen
            // keeps its old value. For example, on a 1920-wide screen a screen x of 2050 exceeds
            // 2020, so only y moves.
            if(screenPos.x < -100 || screenPos.x > Screen.width+ 100)
            {
                newPos.x = transform.position.x;
            }
            if(screenPos.y < -100 || screenPos.y > Screen.height+ 100)
            {
                newPos.y = transform.position.y;
            }
            transform.position = newPos;
        }
        private void OnEndDrag(GameObject go, BaseEventData evenData)
        {

        }

        private void OnBack(GameObject go, BaseEventData evenData)
        {
            sprite = null;
            Close();

        }
        //----------------------------------------------------------------

        // Works
        protected override void beforeClose()
        {
            // The click sound comes from the UIEventListener on this window's own GameObject.
            gameObject.GetComponent<UIEventListener>().PlayClickSound();

            base.beforeClose();
        }

        void Update()
        {
            if(Input.GetKeyUp(KeyCode.Escape))
            {
                Close();
            }
        }
    }

}
