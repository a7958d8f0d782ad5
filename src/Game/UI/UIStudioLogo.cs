/*
 * Plays a logo splash: fades the logo in, holds it, fades it out, then calls the callback passed
 * as param1 and closes. The sequence is a state machine driven from FixedUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{

	public class UIStudioLogo : UIWindow 
	{
        public delegate void LoadFinsih();
        public enum Status
        {
            Opening,
            Open,
            Closing,
            Close,
        }
        private Image m_Logo;
        protected bool m_LoadFinish = false;
        protected float m_Timer = 0;
        protected LoadFinsih m_LoadFinsh;
        protected Status m_Status = Status.Opening;

        #region reg
        protected override void regWndFunction()
        {
        }

        protected override void afterCreate()
        {
            m_Logo = GetChildComponent<Image>("Logo");
            // The logo starts fully transparent. FixedUpdate then sets its color to white with a
            // changing alpha.
            m_Logo.color = new Color(0, 0, 0,0);
        }
        #endregion

        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            m_Timer = 0;
            m_Status = Status.Opening;
            m_LoadFinsh = (LoadFinsih)param1;
            m_LoadFinish = false;
            return true;
        }

        protected override void afterOpen()
        {
        }


        private void OnClose(GameObject go, UnityEngine.EventSystems.BaseEventData evenData)
        {
        }

        private void FixedUpdate()
        {
            if (m_LoadFinish)
            {
                m_LoadFinish = false;
                // Runs on the fixed step after the fade-out ends, and only once, because the flag
                // is cleared first.
                m_LoadFinsh();
                Close();
            }
            else if (m_Status == Status.Opening)
            {
                m_Timer += Time.fixedDeltaTime;
                // Mathf.Lerp clamps its parameter, so alpha reaches exactly 1 once m_Timer is 2 s.
                // That makes the equality check below reliable.
                float value = m_Timer * (1f / 2f);
                float alpho = Mathf.Lerp(0, 1, value);
                m_Logo.color = new Color(1f, 1f, 1f, alpho);
                if (alpho == 1)
                {
                    m_Status = Status.Open;
                    // The logo is held fully visible for 1 s before BeginClose starts the
                    // fade-out. No fixed-step work runs in the Open state.
                    Invoke("BeginClose", 1f);
                }
            }
            else if (m_Status == Status.Closing)
            {
                m_Timer += Time.fixedDeltaTime;
                // The fade-out rate is 0.8 per second, so alpha clamps to exactly 0 after 1.25 s.
                float value = m_Timer * 0.8f;
                float alpho = Mathf.Lerp(1, 0, value);
                m_Logo.color = new Color(1f, 1f, 1f, alpho);
                if (alpho == 0)
                {
                    m_Status = Status.Close;
                    m_LoadFinish = true;
                }
            }
        }

        private void BeginClose()
        {
            // The timer is reset so the fade-out starts from alpha 1.
            m_Timer = 0;
            m_Status = Status.Closing;
        }
	}
}
