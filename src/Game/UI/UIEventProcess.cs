using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.UI
{
    /// <summary>
    /// The pointer events a window can register on its children, and the handler they call.
    /// </summary>
    public static class UIEventProcess
    {
        public enum UIEvent
        {
            Click,
            PointerEnter,
            PointerExit,
            Down,
            Up,
            BeginDrag,
            Drag,
            EndDrag,
        }

        public delegate void UIEventDelegate(GameObject go, BaseEventData evenData);
    }
}
