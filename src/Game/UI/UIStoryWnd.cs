/*
 * Clicking anywhere on this window starts loading level 1 of the current chapter through its cell
 * on the chapter map. Update closes the window once UILoading reports that loading has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.UI
{
    public class UIStoryWnd : UIWindow
    {
        protected override void regWndFunction()
        {
            _registerEvent(UIEventProcess.UIEvent.Click, base.gameObject, OnClose);
        }

        protected override void afterCreate()
        {
        }

        private bool m_bClose = false;

        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            m_bClose = false;
            return true;
        }

        protected override void beforeClose()
        {
        }

        private void OnClose(GameObject go, BaseEventData evenData)
        {
            TCLevel lv = TCChapterManager.Instance.curChapter.GetLevelById(1);
            UILevelCell cell = UIManager.Instance.GetUI<UIChapterMap>().GetUILevelCell(lv);
            cell.LoadLevel();

            // Closing is deferred to Update so the window stays up until UILoading.loading turns
            // false.
            m_bClose = true;
        }

        private void Update()  
        { 
            if( m_bClose && !UILoading.loading )
                Close();
        }

    }
}
