using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.UI
{
    /// <summary>
    /// Modal question with OK and Cancel. The answer goes to the delegate given on open, after the
    /// window has closed.
    /// </summary>
    public class UIConfirmWnd : UIWindow
    {
        public enum UIConfirmType
        {
            OK_CANCEL,
        }

        public enum UIConfirmReturn
        {
            OK,
            Cancel,
        }

        public delegate void ConfirmDelegate(UIConfirmReturn returnCode);

        private Text m_Text;
        private ConfirmDelegate m_Function;

        protected override void regWndFunction()
        {
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnOK", OnOK);
            _registerEvent(UIEventProcess.UIEvent.Click, "BtnCancel", OnCancel);
        }

        protected override void afterCreate()
        {
            m_Text = GetChildComponent<Text>("Text");
        }

        /// <summary>
        /// param1 is the UIConfirmType, param2 the question and param3 the ConfirmDelegate.
        /// </summary>
        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            m_Text.text = param2 as string;
            m_Function = param3 as ConfirmDelegate;
            return true;
        }

        private void OnOK(GameObject go, BaseEventData evenData)
        {
            Answer(UIConfirmReturn.OK);
        }

        private void OnCancel(GameObject go, BaseEventData evenData)
        {
            Answer(UIConfirmReturn.Cancel);
        }

        private void Answer(UIConfirmReturn returnCode)
        {
            Close();
            if (m_Function != null)
            {
                m_Function(returnCode);
            }
        }
    }
}
