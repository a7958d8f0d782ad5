/*
 * Intro window that fades a black overlay off its image and text, waits for a click on the
 * overlay, then fades back to black, hides the content, and fades overlay and window colour out
 * before closing itself. m_Status moves Opening → Open → Closing → Close, advanced only in
 * FixedUpdate. OnClose accepts the click only while Open. m_BlackAnimation marks which half of a
 * fade is running: it turns true when the opening fade ends and false after the closing fade to
 * black.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.UI
{
    public class UIDemoWnd : UIWindow
    {
        public enum Status
        {
            Opening = 0,
            Open = 1,
            Closing = 2,
            Close = 3,
        }

        private Text m_Text;
        private Image m_Black;
        private Image m_Image;
        protected float m_Timer;
        protected bool m_BlackAnimation;
        protected Status m_Status;

        protected override void regWndFunction()
        {
            // m_Black is dereferenced here, so afterCreate must already have assigned it. The
            // overlay itself is the click target.
            _registerEvent(UIEventProcess.UIEvent.Click, m_Black.gameObject, OnClose);
        }

        protected override void afterCreate()
        {
            m_Text = GetChildComponent<Text>("Text");
            m_Black = GetChildComponent<Image>("black");
            m_Image = GetChildComponent<Image>("Image");

            m_Text.text = Singleton<TCTextManager>.Instance.GetText(22008);
        }

        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            // Every open restarts from a fully black overlay and window, with content visible, so
            // a reopened window replays the whole fade.
            m_Timer = 0f;
            m_Status = Status.Opening;
            m_BlackAnimation = false;
            m_Black.color = Color.black;
            this.color = Color.black;

            m_Image.gameObject.SetActive(true);
            m_Text.gameObject.SetActive(true);

            return true;
        }

        protected override void afterOpen()
        {

        }
        //----------------------------------------------------------------

        // Events
        private void OnClose(GameObject go, BaseEventData evenData)
        {
            if(m_Status == Status.Open)
            {
                m_Timer = 0f;
                m_Status = Status.Closing;
            }
        }

        void FixedUpdate()
        {
            if(m_Status == Status.Opening)
            {
                m_Timer += Time.fixedDeltaTime;
                // t is half the elapsed time, so each fade lasts two seconds. Mathf.Lerp clamps t
                // to 1, which is why the exact comparisons with 0 and 1 are eventually met: a
                // timer of 2.02 gives t 1.01 and alpha exactly 0.
                float t = m_Timer * 0.5f;

                if(m_BlackAnimation == false)
                {
                    float alpha = Mathf.Lerp(1, 0, t);
                    m_Black.color = new Color(0, 0, 0, alpha);

                    if(alpha == 0f)
                    {
                        m_Status = Status.Open;
                        m_BlackAnimation = true;
                    }
                }
            }
            else if(m_Status == Status.Closing)
            {
                m_Timer += Time.fixedDeltaTime;
                float t = m_Timer * 0.5f;

                // Closing runs in two stages on one timer. First it fades to black and hides the
                // content. Then the timer is reset, and it fades both the overlay and this
                // window's colour back out.
                if (m_BlackAnimation)
                {
                    float alpha = Mathf.Lerp(0, 1, t);
                    m_Black.color = new Color(0, 0, 0, alpha);

                    if (alpha == 1f)
                    {
                        m_Image.gameObject.SetActive(false);
                        m_Text.gameObject.SetActive(false);

                        m_BlackAnimation = false;
                        m_Timer = 0f;
                    }
                }
                else
                {
                    float alpha = Mathf.Lerp(1, 0, t);
                    m_Black.color = new Color(0, 0, 0, alpha);
                    this.color = m_Black.color;
                    if (alpha == 0f)
                    {
                        // Status becomes Close before Close(), so later FixedUpdate calls match no
                        // branch.
                        m_Status = Status.Close;
                        Close();
                    }
                }
            }
        }
    }
}
