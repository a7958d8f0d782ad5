using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Map of a chapter with a cell for each of its levels. param1 of Open is the TCChapter.
    /// </summary>
    public class UIChapterMap : UIWindow
    {
        private GameObject m_Levels;

        protected override void afterCreate()
        {
            m_Levels = GetChild("Levels");
        }

        /// <summary>
        /// A cell is kept per level name and pointed at the chapter's level of that name, so a
        /// chapter rebuilt from the save reuses the cells.
        /// </summary>
        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            TCChapter chapter = param1 as TCChapter;
            if (chapter == null)
            {
                return false;
            }
            foreach (TCLevel level in chapter.levelList)
            {
                Transform t = m_Levels.transform.FindChild(level.levelName);
                UILevelCell cell = null;
                if (t == null)
                {
                    // The cell builds its children in Awake, so it is made before it joins the
                    // map, which is still hidden here.
                    GameObject obj = new GameObject(level.levelName);
                    cell = obj.AddComponent<UILevelCell>();
                    obj.transform.SetParent(m_Levels.transform, false);
                }
                else
                {
                    cell = t.GetComponent<UILevelCell>();
                }
                cell.SetLevel(level);
            }
            return true;
        }

        public UILevelCell GetUILevelCell(TCLevel level)
        {
            return m_Levels.transform.FindChild(level.levelName).GetComponent<UILevelCell>();
        }
    }
}
