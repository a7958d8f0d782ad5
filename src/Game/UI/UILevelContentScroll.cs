/*
 * ScrollRect that, before its base drag handling, cancels any pending item use and tells the
 * cursor manager when a map drag starts and when it ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



namespace Game.UI
{
    public class UILevelContentScroll : ScrollRect {

        public override void OnBeginDrag(PointerEventData eventData)
        {
            Singleton<TCItemQueue>.Instance.OnCancelUseItem();
            Singleton<TCCursorManager>.Instance.OnDrapMap();
            base.OnBeginDrag(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            Singleton<TCCursorManager>.Instance.OnEndDrap();
            base.OnEndDrag(eventData);
        }
    }

}
