/*
 * Shows a string message for a set number of seconds; beforeOpen returns false when param1 or
 * param2 is null or not a string and float.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.UI;

namespace Game.UI
{
    public class UITips : UIWindow
    {
        string m_Message;
        Text m_Text;
        float m_DurationTime;

        protected override void afterCreate()
        {
            m_Text = GetChildComponent<Text>("Message");
        }

        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            if (param1 == null || param2 == null)
            {
                return false;
            }

            try
            {
                m_Message = (string)param1;
                m_DurationTime = (float)param2;
            }
            catch
            {
                return false;
            }

            // Cancels a pending close so a reopened tip stays up for its own full duration.
            CancelInvoke("CloseSelf");
            m_Text.text = m_Message;
            Invoke("CloseSelf", m_DurationTime);
            return true;
        }

        void CloseSelf()
        {
            Close();
        }
    }

}
