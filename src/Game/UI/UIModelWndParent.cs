using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// Parent of the modal windows. It is shown while one of them is showing, so isShow tells
    /// whether a modal window is up.
    /// </summary>
    public class UIModelWndParent : UIWindow
    {
        private void Update()
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                {
                    return;
                }
            }
            Close();
        }
    }
}
