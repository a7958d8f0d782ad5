/*
 * Tip window that shows a given text at a given world position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class UILevelTips : UIWindow
    {
        private Text m_Text;

        protected override void regWndFunction()
        {
        }

        protected override void afterCreate()
        {
            m_Text = this.GetChildComponent<Text>("Text");
        }

        /// <summary>
        /// param1 must be the text string and param2 a Vector3 position. If either is null it
        /// returns false, and values of other types make the casts throw.
        /// </summary>
        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            if (param1 == null || param2 == null)
            {
                return false;
            }
            var text = (string)param1;
            var pos = (Vector3)param2;
            transform.position = pos;
            m_Text.text = text;
            return true;
        }
        
        protected override void beforeClose()
        {
            m_Text.text = string.Empty;
        }
    }
}
