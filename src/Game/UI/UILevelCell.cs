using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.UI
{
    /// <summary>
    /// A level on the chapter map: the level's picture, a lock while it is unavailable and a frame
    /// while it is the selected level. A click on an available level plays it; hovering shows the
    /// level's name.
    /// </summary>
    public class UILevelCell : Image, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private TCLevel m_Level;
        private Image m_Lock;
        private Image m_Select;

        protected override void Awake()
        {
            base.Awake();
            rectTransform.sizeDelta = new Vector2(240, 160);
            m_Lock = CreateChild("Lock", Singleton<TCIconManager>.Instance.CreateCommonItem(1002));
            m_Select = CreateChild("Select", Singleton<TCIconManager>.Instance.CreateCellBorderSelectSprite());
        }

        private Image CreateChild(string childName, Sprite sp)
        {
            GameObject obj = new GameObject(childName);
            Image image = obj.AddComponent<Image>();
            image.sprite = sp;
            image.raycastTarget = false;
            obj.transform.SetParent(transform, false);
            return image;
        }

        /// <summary>
        /// Levels are laid out four to a row, in the order of their ids.
        /// </summary>
        public void SetLevel(TCLevel level)
        {
            m_Level = level;
            m_Level.SetLevelCell(this);
            sprite = Singleton<TCIconManager>.Instance.CreateLevelBackground(level.levelName);
            int index = level.id - 1;
            rectTransform.anchoredPosition = new Vector2(-450 + (index % 4) * 300, 150 - (index / 4) * 300);
            UpdateStatus();
        }

        public void UpdateStatus()
        {
            m_Lock.gameObject.SetActive(m_Level.status == TCLevel.LevelStatus.Unavailable);
            m_Select.gameObject.SetActive(m_Level.status == TCLevel.LevelStatus.Select);
        }

        public void OnMissionComplete()
        {
            UpdateStatus();
        }

        public void LoadLevel()
        {
            Singleton<UIManager>.Instance.CloseUI<UILevelTips>();
            Singleton<TCChapterManager>.Instance.curChapter.LoadLevel(m_Level);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && m_Level.status != TCLevel.LevelStatus.Unavailable)
            {
                LoadLevel();
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Level names are text ids 22000 to 22007 for levels 1 to 8.
            Singleton<UIManager>.Instance.OpenUI<UILevelTips>(TCTextManager.Instance.GetText(22000 + m_Level.id - 1), transform.position);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Singleton<UIManager>.Instance.CloseUI<UILevelTips>();
        }
    }
}
