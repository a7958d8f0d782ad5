/*
 * Shows details for a monster's buff, beside the buff icon the pointer is on. The window holds up
 * to seven buff slots. Each time it opens, it refills them with the monster's visible buffs and
 * highlights the slot holding the requested buff, then shows that buff's icon, name, remaining
 * rounds and description. Hovering another slot switches the details to that buff. Leaving the
 * window, or clicking it, closes it unless the pointer is on a slot icon.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using Game.BuffScript;

namespace Game.UI
{
    public class UIMonsterBuffTips : UIWindow
    {
        /// <summary>
        /// One buff slot: its icon, the buff it shows and a border that marks it as selected.
        /// </summary>
        public class BuffData
        {
            public Image icon;
            public TCBuffInstance buff;
            public Image border;

            /// <summary>
            /// 清除
            /// </summary>
            public void Clear()
            {
                icon.sprite = null;
                buff = null;
                icon.gameObject.SetActive(false);
            }
            /// <summary>
            /// A null buff only hides the icon.
            /// </summary>
            public void SetBuff(TCBuffInstance buff)
            {
                if (buff != null)
                {
                    icon.sprite = Singleton<TCIconManager>.Instance.CreateBuffIconSprite(buff.config.icon);
                    icon.gameObject.SetActive(true);
                    this.buff = buff;
                }
                else
                {
                    icon.gameObject.SetActive(false);
                }
            }
            public void Select(bool b)
            {
                border.gameObject.SetActive(b);
            }
        }
        private Image m_Icon;
        private Text m_Name;
        private Text m_Value;
        private Text m_Desc;
        private Image m_MonsterCellBuffImage;

        private TCBuffInstance m_Buff;
        private TCMonster m_Monster;

        /// <summary>
        /// m_bPointEnter tracks the pointer over the window. m_bPointEnterBuff is true while the
        /// pointer is over any slot icon, and it blocks closing in OnPointExit.
        /// </summary>
        private bool m_bPointEnter;
        private bool m_bPointEnterBuff;
		
        private List<BuffData> m_BuffImageList = new List<BuffData>();
        
        public bool pointEnter
        {
            get
            {
                return m_bPointEnter;
            }
        }

        protected override void afterCreate()
        {
            m_Icon = GetChildComponent<Image>("Icon");
            m_Name = GetChildComponent<Text>("Name");
            m_Value = GetChildComponent<Text>("Value");
            m_Desc = GetChildComponent<Text>("Desc");
            // Builds seven slots from the children named Buff1 to Buff7, each with a child named
            // Border.
            for (int i = 1; i < 8; ++i)
            {
                BuffData buff = new BuffData();
                buff.icon = GetChildComponent<Image>("Buff" + i);
                buff.border = buff.icon.transform.FindChild("Border").GetComponent<Image>();
                m_BuffImageList.Add(buff);
            }
        }

        protected override void regWndFunction()
        {
            // A click on the window is handled like the pointer leaving it, so it also closes
            // unless a slot icon is hovered.
            _registerEvent(UIEventProcess.UIEvent.Click, gameObject, OnClose);
            _registerEvent(UIEventProcess.UIEvent.PointerEnter, gameObject, OnPointEnter);
            _registerEvent(UIEventProcess.UIEvent.PointerExit, gameObject, OnPointExit);

            for (int i = 0; i < m_BuffImageList.Count; ++i)
            { 
                GameObject obj = m_BuffImageList[i].icon.gameObject;
                _registerEvent(UIEventProcess.UIEvent.PointerEnter, obj, OnPointEnterBuff);
                _registerEvent(UIEventProcess.UIEvent.PointerExit, obj, OnPointExitBuff);
            }
        }

        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            // Closing an open window first runs beforeClose and its Clear, so no state from the
            // previous buff remains.
            if (isShow)
            {
                Close();
            }
            m_Buff = param1 as TCBuffInstance;
            m_Monster = param2 as TCMonster;
            m_MonsterCellBuffImage = param3 as Image;
            if (m_Buff == null)
            {
                Debug.LogError("buff为空");
                return false;
            }

            // The slots are refilled before the lookup. A buff that is not visible, or that falls
            // beyond the seventh slot, is not found, and opening is refused.
            ParseBuffList();
            BuffData buffData = GetBuffDataByBuff(m_Buff);
            if (buffData != null)
            {
                SetBuffTips(buffData);
                SetPosition();
                return true;
            }
            return false;
        }

        protected override void beforeClose()
        {
            Clear();
            base.beforeClose();
        }

        private void SetPosition()
        {
            Vector2 pt = Input.mousePosition;
            Vector2 size = new Vector2(Singleton<TCChapterManager>.Instance.curChapter.levelContent.width,
                                        Singleton<TCChapterManager>.Instance.curChapter.levelContent.height);
            // Shifts the mouse x by the width the screen has beyond the level content. For
            // example, with a 1920 screen and 1280 content, a mouse at 1500 becomes 860. That is
            // more than half of 1280, so the tips go to the left of the cell.
            pt.x -= (Screen.width - size.x);
            Vector2 pos = Vector2.zero;
            Vector2 buffPos = m_MonsterCellBuffImage.transform.position;
            if (pt.x > size.x * 0.5f)
            {
                pos.x = buffPos.x - m_MonsterCellBuffImage.rectTransform.sizeDelta.x;
                pos.x -= this.width * 0.5f;
            }
            else 
            {
                pos.x = buffPos.x;
                pos.x += this.width * 0.5f;
            }

            // Below 70% of screen height the window hangs from a bottom pivot under the cell;
            // otherwise it hangs from a top pivot at the cell's top.
            if (pt.y < Screen.height * 0.7f)
            {
                rectTransform.pivot = new Vector2(0.5f, 0);
                pos.y = buffPos.y - m_MonsterCellBuffImage.rectTransform.sizeDelta.y;
            }
            else
            {
                rectTransform.pivot = new Vector2(0.5f, 1);
                pos.y = buffPos.y;
            }
            this.rectTransform.anchoredPosition = pos;
        }

        protected BuffData GetBuffDataByBuff(TCBuffInstance buff)
        {
            for (int i = 0; i < m_BuffImageList.Count;++i )
            {
                // Matches by reference, and skips empty slots.
                if (m_BuffImageList[i].buff != null && m_BuffImageList[i].buff == buff)
                {
                    return m_BuffImageList[i];
                }
            }
            return null;
        }

        protected void ParseBuffList()
        {
            List<TCBuffInstance> buffList = Singleton<TCBuffQueue>.Instance.GetMonsterBuffList(m_Monster);

            int i = 0;
            foreach (TCBuffInstance buff in buffList)
            {
                // Only visible buffs take a slot and slots fill in list order; visible buffs
                // beyond the seven slots are not shown.
                if (buff !=null && buff.config.visable && i < m_BuffImageList.Count)
                {
                    m_BuffImageList[i].SetBuff(buff);
                    i += 1;
                }
            }
            // Slots after the last visible buff are cleared, so icons left over from a monster
            // shown earlier are hidden.
            for (; i < m_BuffImageList.Count; ++i)
            {
                m_BuffImageList[i].Clear();
            }
        }

        protected void SetBuffTips(BuffData data)
        {
            // Only the chosen slot's border stays on.
            for (int i = 0; i < m_BuffImageList.Count;++i)
            {
                m_BuffImageList[i].Select(false);
            }
            data.Select(true);
            //Icon
            Sprite sprite = Singleton<TCIconManager>.Instance.CreateBuffIconSprite(data.buff.config.icon);
            m_Icon.sprite = sprite;

            //Name
            string name = data.buff.config.name;
            m_Name.text = name;

            //剩余回合
            if (data.buff.leftRound > 0)
            {
                // The remaining rounds are shown after a text id when above 0; a fixed text is
                // shown otherwise.
                m_Value.text = Singleton<TCTextManager>.Instance.GetText(20004) + data.buff.leftRound.ToString();
            }
            else
            {
                m_Value.text = Singleton<TCTextManager>.Instance.GetText(20005);
            }
            // This buff script puts the buff name and its value in red on a line of its own, above
            // its description.
            if (data.buff.buffScript is global::Game.BuffScript.TCJiHenZhiBuff)//记恨Buff
            {
                m_Desc.text = data.buff.config.name + "：" + "<color=#FF0000>" + (data.buff.buffScript as global::Game.BuffScript.TCJiHenZhiBuff).value.ToString() + "</color>";
                m_Desc.text += "\n" + data.buff.buffScript.ParseDescripe();
            }
            else
            {
                m_Desc.text = data.buff.buffScript.ParseDescripe();
            }
        }

        /// <summary>
        /// Clear
        /// </summary>
        protected void Clear()
        {
            m_Icon.sprite = null;
            m_Name.text = string.Empty;
            m_Value.text = string.Empty;
            m_Desc.text = string.Empty;
            m_Buff = null;

            // m_bPointEnterBuff is not reset here.
            m_bPointEnter = false;
        }

        private void OnClose(GameObject obj, BaseEventData evenData)
        {
            OnPointExit(obj, evenData);
        }

        private void OnPointEnter(GameObject obj, BaseEventData evenData)
        {
            m_bPointEnter = true;
        }

        private void OnPointExit(GameObject obj, BaseEventData evenData)
        {
            // While a slot icon is hovered, the exit is ignored and the window stays open.
            if (!m_bPointEnterBuff)
            {
                m_bPointEnter = false;
                Close();
            }
        }

        private void OnPointEnterBuff(GameObject obj, BaseEventData evenData)
        {
            m_bPointEnterBuff = true;
            BuffData buff = null;
            // Finds the slot whose icon raised the event and shows that slot's buff, moving the
            // highlight to it.
            for (int i = 0; i < m_BuffImageList.Count; ++i)
            {
                if (m_BuffImageList[i].icon.gameObject == obj)
                {
                    buff = m_BuffImageList[i];
                }
            }
            if (buff != null)
            {
                SetBuffTips(buff);
            }
        }

        private void OnPointExitBuff(GameObject obj, BaseEventData evenData)
        {
            m_bPointEnterBuff = false;
        }
    }
}
