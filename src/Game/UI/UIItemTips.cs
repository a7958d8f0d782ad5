/*
 * Shows the tooltip for one item instance. beforeOpen clears the window and needs both an item and
 * a position to open. ParseItemTips then places the window, fills the icon, the quality-coloured
 * name and the value lines, and for equipment adds the comparison against the equipped item and
 * the set listing. It also shifts the set and description blocks to fit the lines actually used.
 * Update runs once per successful open, after the texts are filled, and sets the window height
 * from where the description ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Game.UI
{
    public class UIItemTips : UIWindow
    {
        private Image m_Icon;
        private Text m_Name;
        private Text m_Value;
        private Text m_ValueEx;
        private Text m_Desc;

        private Text m_EquipmentName;
        private Text m_EquipmentList;

        /// <summary>
        /// The item being shown. Clear resets it, and Update resizes the window only while it is
        /// non-null.
        /// </summary>
        private TCItemInstance m_Item;

        private Vector3 m_Pos;

        /// <summary>
        /// The editor-placed anchored positions of the description, set name and set list, read
        /// once in afterCreate. ParseItemTips either restores these or offsets them from them, so
        /// shifts from one opening do not add up over later openings.
        /// </summary>
        private Vector2 m_EquipmentDescPos;
        private Vector2 m_EquipmentNamePos;
        private Vector2 m_EquipmentListPos;
        /// <summary>
        /// The vertical gap between the Value and ValueEx lines, added to the block positions when
        /// the ValueEx line is empty.
        /// </summary>
        private float m_ValueDistance;
        /// <summary>
        /// False means the window still needs its height fitted in the next Update; true means no
        /// resize is pending.
        /// </summary>
        private bool m_isSetSize = true;
        
        protected override void afterCreate()
        {
            m_Icon = GetChildComponent<Image>("Icon");
            m_Name = GetChildComponent<Text>("Name");
            m_Value = GetChildComponent<Text>("Value");
            m_ValueEx = GetChildComponent<Text>("ValueEx");
            m_Desc = GetChildComponent<Text>("Desc");

            m_EquipmentName = GetChildComponent<Text>("EquipmentName");
            m_EquipmentList = GetChildComponent<Text>("EquipmentList");

            // These are captured before any text is set, so they hold the layout as built.
            m_EquipmentDescPos = m_Desc.rectTransform.anchoredPosition;
            m_EquipmentNamePos = m_EquipmentName.rectTransform.anchoredPosition;
            m_EquipmentListPos = m_EquipmentList.rectTransform.anchoredPosition;

            // Measured from world positions, and later added to anchored positions.
            m_ValueDistance = m_Value.rectTransform.position.y - m_ValueEx.rectTransform.position.y;

        }

        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            // Clear runs first, so a refused opening still leaves the window empty.
            Clear();

            m_Item = param1 as TCItemInstance;
            if (param2 != null)
            {
                // The cast unboxes, so param2 must be a boxed Vector3; any other boxed type throws
                // InvalidCastException here.
                m_Pos = (Vector3)param2;
            }
            // When the item or the position is missing, the flag is left true so Update does not
            // resize, and opening is refused.
            if (m_Item == null || param2 == null)
            {
                m_isSetSize = true;
                return false;
            }
            // Marks the height as pending before the texts are filled. Update fits it from the
            // description's final position and size.
            m_isSetSize = false;
            ParseItemTips();
            return true;
        }

        void Update()
        {
            if (!m_isSetSize && m_Item != null)
            {
                // The description's bottom edge is its anchored y minus its height. For example, y
                // -200 and height 120 give -320, so the window becomes 370 tall with the 50
                // margin.
                float height = m_Desc.rectTransform.anchoredPosition.y - m_Desc.rectTransform.rect.height;
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, Mathf.Abs(height) + 50f);
                m_isSetSize = true;
            }
        }

        /// <summary>
        /// 解析道具提示
        /// </summary>
        protected void ParseItemTips()
        {
            //Tips的位置
            if (m_Item.position == TCItemQueue.ItemPosition.Bag)
            {
                // Bag items are drawn from a bottom pivot at y -460, and all other positions from
                // a top pivot at y 444. Both use x -150, and any earlier m_Pos is replaced.
                rectTransform.pivot = new Vector2(0.5f, 0);
                m_Pos = (Vector3)new Vector2(-150f, -460f);
            }
            else
            {
                rectTransform.pivot = new Vector2(0.5f, 1);
                m_Pos = (Vector3)new Vector2(-150f, 444f);
            }

            rectTransform.anchoredPosition = (Vector2)m_Pos;

            Sprite sprite = Singleton<TCIconManager>.Instance.CreateItemSprite(m_Item.config.type, m_Item.config.icon);
            m_Icon.sprite = sprite;

            string name = m_Item.config.name;
            // Only Rare, Epic and Legend get their own colour; every other quality falls back to
            // white.
            switch (m_Item.config.quality)
            {
                case TCItemCommon.EquipQuality.Rare: //蓝色
                    m_Name.color = new Color(0.243f, 0.584f, 0.643f, 1f);
                    break;
                case TCItemCommon.EquipQuality.Epic: //紫色
                    m_Name.color = new Color(0.388f, 0.243f, 0.654f, 1f);
                    break;
                case TCItemCommon.EquipQuality.Legend: //金色
                    m_Name.color = new Color(0.753f, 0.467f, 0f, 1f);
                    break;
                default:  //白色
                    m_Name.color = Color.white;
                    break;

            }
            m_Name.text = name;
            string _Value = string.Empty;
            string _VauleEx = string.Empty;
            // Builds each value line from a text id plus the item's value. Types not listed leave
            // both lines empty.
            switch (m_Item.config.type)
            {
                case TCItemCommon.ItemType.Weapon: //武器
                    _Value = Singleton<TCTextManager>.Instance.GetText(20006) + " " + m_Item.value;
                    break;
                case TCItemCommon.ItemType.Clothes: //衣服
                    _Value = Singleton<TCTextManager>.Instance.GetText(20007) + " " + m_Item.value;
                    break;
                case TCItemCommon.ItemType.Shoe:
                    _Value = Singleton<TCTextManager>.Instance.GetText(20008) + " " + m_Item.value;
                    // Shoes fill both lines from the same value, so ValueEx is non-empty only for
                    // shoes.
                    _VauleEx = Singleton<TCTextManager>.Instance.GetText(20009) + " " + m_Item.value;
                    break;
                case TCItemCommon.ItemType.Jewelry:
                    _Value = Singleton<TCTextManager>.Instance.GetText(20009) + " " + m_Item.value;
                    break;
                default:
                    break;
            }

            TCEquipmentConfig equipConfig = null;
            if (m_Item.config.IsEquip)
            {
                //装备计算与原先装备对比的差值
                if (m_Item.position == TCItemQueue.ItemPosition.Bag)
                {
                    // Looks up the slot that matches this item's type and the item currently
                    // equipped there, to compare against it.
                    TCItemQueue.ItemPosition pos = TCItemQueue.GetItemPositionByEquipType(m_Item.config.type);
                    TCItemInstance curItem = Singleton<TCItemQueue>.Instance.GetItemInstanceByPos(pos);

                    int _mValue = 0;
                    if (pos != TCItemQueue.ItemPosition.All && curItem != null)//所有槽位和第一次装武器的时候
                    {
                        // For example, a bag item with value 50 against an equipped 42 gets " (
                        // +8)" in green. When the values are equal, no suffix is added. Nothing is
                        // compared when the slot is All or the slot is empty.
                        _mValue = m_Item.value - curItem.value;
                        if (_mValue > 0)
                        {
                            if (_VauleEx != string.Empty)
                            {
                                _VauleEx += "<color=#00ff00ff> ( +" + _mValue + ")</color>";
                            }
                            _Value += "<color=#00ff00ff> ( +" + _mValue + ")</color>";
                        }
                        else if (_mValue < 0)
                        {
                            _Value += "<color=#ff0000ff> ( " + _mValue + ")</color>";
                            if (_VauleEx != string.Empty)
                            {
                                _VauleEx += "<color=#ff0000ff> ( " + _mValue + ")</color>";
                            }
                        }
                    }
                    m_Value.text = _Value;
                    m_ValueEx.text = _VauleEx;
                }
                else
                {
                    m_Value.text = _Value;
                    m_ValueEx.text = _VauleEx;
                }
                // The set is looked up by the item's equipmentId. A null result skips the whole
                // set section and leaves the set texts empty from Clear.
                equipConfig = Singleton<TCItemManager>.Instance.GetEquipmentConfig(m_Item.config.equipmentId);
                if (equipConfig != null)
                {
                    var Weapon = Singleton<TCItemManager>.Instance.GetItemConfig(equipConfig.weaponId);
                    var Armor = Singleton<TCItemManager>.Instance.GetItemConfig(equipConfig.armorId);
                    var Jewelry = Singleton<TCItemManager>.Instance.GetItemConfig(equipConfig.jewelryId);
                    var Shoe = Singleton<TCItemManager>.Instance.GetItemConfig(equipConfig.shoesId);
                    //查找套装个数
                    int num = 0;
                    // Counts how many of the set's four pieces are equipped in their slots,
                    // matched by config id.
                    TCItemInstance ins = Singleton<TCItemQueue>.Instance.GetItemInstanceByPos(TCItemQueue.ItemPosition.Weapon);
                    // A set piece without a config is not counted.
                    if (ins != null && Weapon != null && ins.config.id == Weapon.id)
                    {
                        ++num;
                    }
                    ins = Singleton<TCItemQueue>.Instance.GetItemInstanceByPos(TCItemQueue.ItemPosition.Armor);
                    if (ins != null && Armor != null && ins.config.id == Armor.id)
                    {
                        ++num;
                    }
                    ins = Singleton<TCItemQueue>.Instance.GetItemInstanceByPos(TCItemQueue.ItemPosition.Jewelry);
                    if (ins != null && Jewelry != null && ins.config.id == Jewelry.id)
                    {
                        ++num;
                    }
                    ins = Singleton<TCItemQueue>.Instance.GetItemInstanceByPos(TCItemQueue.ItemPosition.Shoe);
                    if (ins != null && Shoe != null && ins.config.id == Shoe.id)
                    {
                        ++num;
                    }
                    // The count of equipped pieces is written after the fixed "4/".
                    m_EquipmentName.text = equipConfig.name + "(4/" + num + ")";
                    if (Weapon != null)
                    {
                        if (Weapon.id == m_Item.config.id)
                        {
                            // Each existing piece gets one line: green for the piece this tooltip
                            // shows, grey for the rest. This first assignment replaces the list
                            // text, and the later pieces append to it.
                            m_EquipmentList.text = "<color=#00ff00ff>" + Weapon.name + "</color>" + "\n";
                        }
                        else
                        {
                            m_EquipmentList.text = "<color=#888888ff>" + Weapon.name + "</color>" + "\n";
                        }
                    }
                    if (Armor != null)
                    {
                        if (Armor.id == m_Item.config.id)
                        {
                            m_EquipmentList.text += "<color=#00ff00ff>" + Armor.name + "</color>" + "\n";
                        }
                        else
                        {
                            m_EquipmentList.text += "<color=#888888ff>" + Armor.name + "</color>" + "\n";
                        }
                    }
                    if (Jewelry != null)
                    {
                        if (Jewelry.id == m_Item.config.id)
                        {
                            m_EquipmentList.text += "<color=#00ff00ff>" + Jewelry.name + "</color>" + "\n";
                        }
                        else
                        {
                            m_EquipmentList.text += "<color=#888888ff>" + Jewelry.name + "</color>" + "\n";
                        }
                    }
                    if (Shoe != null)
                    {
                        if (Shoe.id == m_Item.config.id)
                        {
                            m_EquipmentList.text += "<color=#00ff00ff>" + Shoe.name + "</color>" + "\n";
                        }
                        else
                        {
                            m_EquipmentList.text += "<color=#888888ff>" + Shoe.name + "</color>" + "\n";
                        }
                    }
                }
            }
            else if (m_Item.config.expend)
            {
                // Items that are not equipment show one of two fixed texts, chosen by the expend
                // flag, instead of the value line built above.
                m_Value.text = Singleton<TCTextManager>.Instance.GetText(20010);
            }
            else
            {
                m_Value.text = Singleton<TCTextManager>.Instance.GetText(20011);
            }
            if (equipConfig != null)
            {
                // With no ValueEx line, the set name, set list and description all move by the gap
                // between the two value lines, closing the empty row.
                if (m_ValueEx.text == string.Empty)
                {
                    m_EquipmentName.rectTransform.anchoredPosition = new Vector2(m_EquipmentNamePos.x, m_EquipmentNamePos.y + m_ValueDistance);
                    m_EquipmentList.rectTransform.anchoredPosition = new Vector2(m_EquipmentListPos.x, m_EquipmentListPos.y + m_ValueDistance);
                    m_Desc.rectTransform.anchoredPosition = new Vector2(m_EquipmentDescPos.x, m_EquipmentDescPos.y + m_ValueDistance);
                }
                else
                {
                    // Restores the baselines, since this window is reused and an earlier item may
                    // have shifted them.
                    m_EquipmentName.rectTransform.anchoredPosition = m_EquipmentNamePos;
                    m_EquipmentList.rectTransform.anchoredPosition = m_EquipmentListPos;
                    m_Desc.rectTransform.anchoredPosition = m_EquipmentDescPos;
                }
            }
            else if (m_ValueEx.text == string.Empty)
            {
                // Without a set and without a ValueEx line, the description takes the ValueEx
                // line's place.
                m_Desc.rectTransform.anchoredPosition = new Vector2(m_EquipmentDescPos.x, m_ValueEx.rectTransform.anchoredPosition.y);
            }
            else
            {
                // Without a set but with a ValueEx line, the description moves up to where the set
                // name would sit.
                m_Desc.rectTransform.anchoredPosition = new Vector2(m_EquipmentDescPos.x, m_EquipmentNamePos.y);
            }

            if (equipConfig != null)
            {
                // For equipment in a set, the set description comes first, then the item's own
                // description on the next line.
                m_Desc.text = equipConfig.desc + "\n";
                m_Desc.text += m_Item.config.desc;
            }
            else
            {
                m_Desc.text = m_Item.config.desc;
            }
        }

        protected void Clear()
        {
            // Clears the texts, icon and item but not the block positions; ParseItemTips sets
            // those again on every opening.
            m_Icon.sprite = null;
            m_Name.text = string.Empty;
            m_Value.text = string.Empty;
            m_ValueEx.text = string.Empty;
            m_Desc.text = string.Empty;

            m_EquipmentName.text = string.Empty;
            m_EquipmentList.text = string.Empty;

            m_Item = null;
        }
    }
}
