/*
 * Drives the in-game HUD window: gold and level, portrait, four equipment slots, the experience,
 * health, stamina, attack, defence and regen bars, seven buff icons, an item bag and an equipment
 * bag, and a slide-down menu of system buttons. afterCreate finds the child controls and
 * subscribes to player and buff updates, and regWndFunction then wires pointer events to them.
 * beforeOpen subscribes to item updates and pulls the current player state, and beforeClose clears
 * every view. Model changes arrive through PlayerInfoUpdate, ItemUpdate and OnPlayerBuffUpdate,
 * and user actions go out to the item queue and the player's combat object. Update polls keys and
 * mouse each frame, while the m_old* fields carry values between callbacks so that only real
 * changes trigger the pulse animations.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



using System.Collections.Generic;

namespace Game.UI
{
    public class UIMain : UIWindow, TCPlayerManager.IPlayerInfoUpdate, TCBuffQueue.IPlayerBuffUpdate, TCItemQueue.IItemUpdateInterface
    {
        /// <summary>
        /// Set true when the pointer enters the PlayerInfo panel or the bag, and false when it
        /// leaves either one. Both areas write this one flag, so the most recent enter or exit
        /// event decides its value.
        /// </summary>
        protected bool                                      m_mouseInBagOrEquipArea  = false;
        /// <summary>
        /// Covers the bag only. GetInput reads it so that a mouse release inside the bag does not
        /// cancel a pending item use.
        /// </summary>
        protected bool                                      m_mouseInBagArea         = false;

        /// <summary>
        /// These speeds are multiplied by Time.deltaTime to give the Lerp fraction in
        /// ButtonAnimation. At 60 fps, showing moves a button 8/60, about 0.13, of its remaining
        /// distance each frame, and hiding moves it 10/60, about 0.17.
        /// </summary>
        protected float                                     m_ButtonShowSpd     = 8.0f;
        protected float                                     m_ButtonHideSpd     = 10.0f;
        /// <summary>
        /// Stagger in seconds between the three system buttons. The second button starts moving
        /// after 0.1 s and the third after 0.2 s.
        /// </summary>
        protected float                                     m_ButtonShowStep    = 0.1f;

        GameObject                                          objPlayerInfo;
        GameObject                                          objPlayerStatus;
        GameObject                                          objStatusTips;
        GameObject                                          objBag;
        GameObject                                          objSystemButton;

        /// <summary>
        /// Text of the hover tip for a status row. Its parent object is the one that gets moved,
        /// shown and hidden.
        /// </summary>
        Text                                                m_StatusTips;
        /// <summary>
        /// raycastTarget starts false. Clicking ShowButton turns it on, and OnHideSysButton turns
        /// it off again.
        /// </summary>
        Image                                               m_imageSystemButton;

        PlayerInfo                                          m_PlayerInfo;
        /// <summary>
        /// Played by Warning().
        /// </summary>
        TCEffectPlayer                                      m_WarnginEffect;
        /// <summary>
        /// Kept at 1 while health is at least half. PlayerStatusUpdate lowers the value as health
        /// drops below half.
        /// </summary>
        TCDeathWarningEffect                                m_DeathWarningEffect;
        /// <summary>
        /// The interactable state of the add buttons doubles as the "points left" flag. The press,
        /// release and repeat handlers all check it before they spend a point.
        /// </summary>
        Button                                              m_BtnAtkAdd;
        Button                                              m_BtnDefAdd;
        Button                                              m_BtnRegenAdd;
        Button                                              m_BtnResetAttrPoint;

        PlayerStatus                                        m_PlayerStatus;

        /// <summary>
        /// Bag grids built in afterCreate with identical layout arguments. Equipment goes to
        /// m_EquipBagList and everything else to m_ItemBagList, decided by config.IsEquip.
        /// </summary>
        protected UIImageItemList                           m_ItemBagList;
        protected UIImageItemList                           m_EquipBagList;

        protected ScrollRect                                m_ItemBagScrollRect;
        protected ScrollRect                                m_EquipBagScrollRect;

        /// <summary>
        /// Only the image of the active tab is active. OnSwitchItemBag and OnSwitchEquipBag swap
        /// the two.
        /// </summary>
        protected Image                                     m_ImgItemTab;
        protected Image                                     m_ImgEquipTab;
        protected Button                                    m_BtnItemTab;
        /// <summary>
        /// New-item marker on the item tab. UpdateItemBag lights it only while the item tab is not
        /// the active one, and switching to or hovering the tab clears it.
        /// </summary>
        protected Image                                     m_ItemTabMark;

        // 装备背包面板
        protected Button                                    m_BtnEquipTab;
        /// <summary>
        /// Equipment-tab counterpart of m_ItemTabMark. SwitchEquip also clears it once no marked
        /// equipment is left in the bag.
        /// </summary>
        protected Image                                     m_EquipTabMark;

        /// <summary>
        /// The three system buttons slide on anchoredPosition.y, reaching 0 when shown and moving
        /// toward 80 when hidden.
        /// </summary>
        protected RectTransform                             m_BtnExit;
        protected RectTransform                             m_BtnResume;
        protected RectTransform                             m_BtnSetting;

        /// <summary>
        /// m_showButton holds the direction of the current slide, and m_Timer counts the seconds
        /// since it started. m_showButtonAnimtion stays true until the slide finishes, and while it
        /// is true OnExit and OnResume do nothing.
        /// </summary>
        protected bool                                      m_showButton = false;
        protected float                                     m_Timer = 0.0f;
        protected bool                                      m_showButtonAnimtion;

        /// <summary>
        /// Values from the previous update. The update methods compare against them to decide
        /// whether to pulse a label. beforeClose zeroes them, so after reopening any nonzero gold,
        /// level or point count pulses once.
        /// </summary>
        protected int                                       m_oldGold;
        protected int                                       m_oldLevel;
        protected int                                       m_oldAttrPoint;
        /// <summary>
        /// Holds the last hp and stamina maximums. PlayerAttrUpdate replaces it only when one of
        /// them has risen.
        /// </summary>
        protected TCCombatProperty                          m_oldExtProperty = new TCCombatProperty();

        /// <summary>
        /// Phase flags for TextAnimation. True means the label is growing toward m_TextScale, and
        /// false means it is shrinking back to 1. Each flag returns to true when its pulse ends.
        /// </summary>
        protected bool                                      m_bGoldAnimReverse = true;
        protected bool                                      m_bLevelAnimReverse = true;
        protected bool                                      m_bAttrPointAnimReverse = true;
        protected bool                                      m_bHpAnimReverse = true;
        protected bool                                      m_bStaAnimReverse = true;

        /// <summary>
        /// Peak scale of a label pulse.
        /// </summary>
        protected Vector3                                   m_TextScale = new Vector3(1.3f, 1.3f, 1.3f);
        /// <summary>
        /// Used as 0.01 * 70 = 0.7, the Lerp fraction for each 0.1 s animation tick.
        /// </summary>
        protected int                                       m_TextAnimSpeed = 70;

        /// <summary>
        /// Set when a press-and-hold repeat is scheduled and cleared on a left release. This keeps
        /// a second Down event from scheduling a second repeat.
        /// </summary>
        protected bool                                      m_bAtkDown = false;
        protected bool                                      m_bDefDown = false;
        protected bool                                      m_bRegDown = false;

        /// <summary>
        /// True while the pointer is over the window root. GetInput cancels a pending item use on
        /// any click while this is set.
        /// </summary>
        protected bool                                      m_bPointEnter = false;

        public bool monseInBagOrEquipArea
        {
            get { return m_mouseInBagOrEquipArea; }
        }
        public PlayerInfo playerInfo
        {
            get { return m_PlayerInfo; }
        }
        public PlayerStatus playerStatus
        {
            get { return m_PlayerStatus; }
        }
        public Button btnItemTab
        {
            get { return m_BtnItemTab; }
        }
        public Button btnEquipTab
        {
            get { return m_BtnEquipTab; }
        }

        /// <summary>
        /// Pointer-over flag, readable by other windows.
        /// </summary>
        public bool bPointEnter
        {
            get { return m_bPointEnter; }
        }

        /// <summary>
        /// Looks up string-named targets under the parent object passed as the last argument. The
        /// method dereferences m_PlayerInfo, the tab buttons and the child objects, so afterCreate
        /// must assign them before this runs.
        /// </summary>
        protected override void regWndFunction()
        {
            _registerEvent(UIEventProcess.UIEvent.PointerEnter, gameObject, OnPointEnter);
            _registerEvent(UIEventProcess.UIEvent.PointerExit, gameObject, OnPointExit);

            // All four slots share OnClickEquip, which reads the UIImageItem from whichever object
            // was clicked.
            _registerEvent(UIEventProcess.UIEvent.Click, m_PlayerInfo.Weapon.gameObject, OnClickEquip);
            _registerEvent(UIEventProcess.UIEvent.Click, m_PlayerInfo.Armor.gameObject, OnClickEquip);
            _registerEvent(UIEventProcess.UIEvent.Click, m_PlayerInfo.Shoes.gameObject, OnClickEquip);
            _registerEvent(UIEventProcess.UIEvent.Click, m_PlayerInfo.Jewelry.gameObject, OnClickEquip);

            // Exit and Resume ignore clicks while the menu is still sliding. Setting does not
            // check this.
            _registerEvent(UIEventProcess.UIEvent.Click,    "BtnExit",            OnExit,         objSystemButton);
            _registerEvent(UIEventProcess.UIEvent.Click,    "BtnResume",          OnResume,       objSystemButton);
            _registerEvent(UIEventProcess.UIEvent.Click,    "BtnSetting",         OnSetting,      objSystemButton);

            _registerEvent(UIEventProcess.UIEvent.Click,    "BtnResetAttrPoint",  OnResetAttrPoint,       objPlayerStatus);

            // 增加属性点
            _registerEvent(UIEventProcess.UIEvent.Up,       "BtnAtkAdd",  OnAddAttackPointUp,       objPlayerStatus);
            // Down schedules a repeat and Up adds one point and cancels it. A quick tap adds
            // exactly one point. Holding for 1.0 s fires the repeat at 0.8, 0.9 and 1.0 s, and the
            // release adds one more, for four points.
            _registerEvent(UIEventProcess.UIEvent.Down,     "BtnAtkAdd",  OnAddAttackPointDown,     objPlayerStatus);
            _registerEvent(UIEventProcess.UIEvent.Up,       "BtnDefAdd",  OnAddDeffendPointUp,      objPlayerStatus);
            _registerEvent(UIEventProcess.UIEvent.Down,     "BtnDefAdd",  OnAddDeffendPointDown,    objPlayerStatus);
            _registerEvent(UIEventProcess.UIEvent.Up,       "BtnRegenAdd",  OnAddRegenPointUp,      objPlayerStatus);
            _registerEvent(UIEventProcess.UIEvent.Down,     "BtnRegenAdd",  OnAddRegenPointDown,    objPlayerStatus);

            // Clicking ShowButton also turns on the panel's raycast before showing it. Pointer
            // enter shows the menu and pointer exit hides it.
            _registerEvent(UIEventProcess.UIEvent.Click,            "ShowButton",   OnShowSysButtonByButton,    objSystemButton);
            _registerEvent(UIEventProcess.UIEvent.PointerEnter,     objSystemButton,  OnShowSysButton);
            _registerEvent(UIEventProcess.UIEvent.PointerExit,      objSystemButton,  OnHideSysButton);

            // These only maintain the pointer-area flags that other code reads through
            // monseInBagOrEquipArea and GetInput.
            _registerEvent(UIEventProcess.UIEvent.PointerEnter,     objPlayerInfo,  OnPointEnterBagOrEquipArea);
            _registerEvent(UIEventProcess.UIEvent.PointerExit,      objPlayerInfo,  OnPointExitBagOrEquipArea);

            _registerEvent(UIEventProcess.UIEvent.PointerEnter,     objBag,  OnPointEnterBag);
            _registerEvent(UIEventProcess.UIEvent.PointerExit,      objBag,  OnPointExitBag);

            // The tab buttons switch the visible bag on click, and hovering a tab clears its
            // new-item marker.
            _registerEvent(UIEventProcess.UIEvent.Click,            m_BtnItemTab.gameObject,  OnSwitchItemBag);
            _registerEvent(UIEventProcess.UIEvent.PointerEnter,     m_BtnItemTab.gameObject,  OnPointEnterItemBagTab);
            _registerEvent(UIEventProcess.UIEvent.Click,            m_BtnEquipTab.gameObject, OnSwitchEquipBag);
            _registerEvent(UIEventProcess.UIEvent.PointerEnter,     m_BtnEquipTab.gameObject, OnPointEnterEquipBagTab);

            // OnShowStatusTips picks the tip text by comparing the hovered object's name against
            // these strings. A row whose name matches none of them keeps whatever text was shown
            // last.
            _registerEvent(UIEventProcess.UIEvent.PointerEnter, "Hp",           OnShowStatusTips,  objStatusTips);
            _registerEvent(UIEventProcess.UIEvent.PointerExit,  "Hp",           OnHideStatusTips,  objStatusTips);

            _registerEvent(UIEventProcess.UIEvent.PointerEnter, "Sta",          OnShowStatusTips, objStatusTips);
            _registerEvent(UIEventProcess.UIEvent.PointerExit,  "Sta",          OnHideStatusTips, objStatusTips);

            _registerEvent(UIEventProcess.UIEvent.PointerEnter, "Atk",          OnShowStatusTips, objStatusTips);
            _registerEvent(UIEventProcess.UIEvent.PointerExit,  "Atk",          OnHideStatusTips, objStatusTips);

            _registerEvent(UIEventProcess.UIEvent.PointerEnter, "Def",          OnShowStatusTips, objStatusTips);
            _registerEvent(UIEventProcess.UIEvent.PointerExit,  "Def",          OnHideStatusTips, objStatusTips);

            _registerEvent(UIEventProcess.UIEvent.PointerEnter, "Reg",          OnShowStatusTips, objStatusTips);
            _registerEvent(UIEventProcess.UIEvent.PointerExit,  "Reg",          OnHideStatusTips, objStatusTips);
        }

        protected override void afterCreate()
        {
            // Each later lookup depends on one of these parent objects, so they are found first.
            objPlayerInfo           = GetChild("PlayerInfo");
            objPlayerStatus         = GetChild("PlayerStatus");
            objBag                  = GetChild("Bag");
            objSystemButton         = GetChild("SystemButton");
            objStatusTips           = GetChild("Tips", objPlayerStatus);
            m_StatusTips            = GetChild("TipsObject", objStatusTips).GetComponentInChildren<Text>();
            // The tip panel starts hidden. OnShowStatusTips shows it after a short delay.
            m_StatusTips.transform.parent.gameObject.SetActive(false);
            m_WarnginEffect         = GetChildComponent<TCEffectPlayer>("WarnginEffect");
            m_DeathWarningEffect    = GetChildComponent<TCDeathWarningEffect>("DeathWarnginEffect");
            m_imageSystemButton     = objSystemButton.GetComponent<Image>();
            // The panel does not catch raycasts until ShowButton is clicked.
            m_imageSystemButton.raycastTarget = false;

            m_PlayerInfo = new PlayerInfo();
            m_PlayerStatus = new PlayerStatus();

            m_PlayerInfo.Gold       = GetChildComponent<Text>("Gold");
            m_PlayerInfo.GoldEffect = GetChildComponent<TCEffectPlayer>("GoldEffect");
            m_PlayerInfo.Level      = GetChildComponent<Text>("Level");
            m_PlayerInfo.LevelEffect= GetChildComponent<TCEffectPlayer>("LevelEffect");
            m_PlayerInfo.Icon       = GetChildComponent<Image>("Icon", objPlayerInfo);
            m_PlayerInfo.awaryFromFight = GetChildComponent<Image>("awayFromFighting", objPlayerInfo);
            // Both overlays stay disabled until UpdateAwayFromFighting turns one of them on.
            m_PlayerInfo.awaryFromFight.enabled = false;
            m_PlayerInfo.deathRegen = GetChildComponent<Image>("deathRegen", objPlayerInfo);
            m_PlayerInfo.deathRegen.enabled = false;

            //====装备
            m_PlayerInfo.Weapon     = GetChildComponent<UIImageItem>("EquipWeapon", objPlayerInfo);
            m_PlayerInfo.Armor      = GetChildComponent<UIImageItem>("EquipArmor", objPlayerInfo);
            m_PlayerInfo.Shoes      = GetChildComponent<UIImageItem>("EquipShoes", objPlayerInfo);
            m_PlayerInfo.Jewelry    = GetChildComponent<UIImageItem>("EquipJewelry", objPlayerInfo);

            m_BtnItemTab    = GetChildComponent<Button>("BtnItemTab");
            m_ImgItemTab    = GetChildComponent<Image>("ItemTabImage");
            // A "Mark" child is looked up under each tab button, and both marks start hidden.
            m_ItemTabMark   = GetChildComponent<Image>("Mark", m_BtnItemTab.gameObject);
            m_ItemTabMark.enabled = false;
            m_BtnEquipTab   = GetChildComponent<Button>("BtnEquipTab");
            m_ImgEquipTab   = GetChildComponent<Image>("EquipTabImage");
            m_EquipTabMark  = GetChildComponent<Image>("Mark", m_BtnEquipTab.gameObject);
            m_EquipTabMark.enabled = false;

            // Each equipment slot gets a background and a selected sprite, starts unselected and
            // has autoSelect on. itemTypeLimite ties the slot to one item type.
            m_PlayerInfo.Weapon.BgSprite = Singleton<TCIconManager>.Instance.CreateIconSprite("Icon/ImageItem/weapon");
            m_PlayerInfo.Weapon.SelSprite = Singleton<TCIconManager>.Instance.CreateIconSprite("Icon/ImageItem/weapon_Sel");
            m_PlayerInfo.Weapon.select = false;
            m_PlayerInfo.Weapon.autoSelect = true;

            m_PlayerInfo.Armor.BgSprite = Singleton<TCIconManager>.Instance.CreateIconSprite("Icon/ImageItem/armor");
            m_PlayerInfo.Armor.SelSprite = Singleton<TCIconManager>.Instance.CreateIconSprite("Icon/ImageItem/armor_sel");
            m_PlayerInfo.Armor.select = false;
            m_PlayerInfo.Armor.autoSelect = true;

            m_PlayerInfo.Shoes.BgSprite = Singleton<TCIconManager>.Instance.CreateIconSprite("Icon/ImageItem/shoes");
            m_PlayerInfo.Shoes.SelSprite = Singleton<TCIconManager>.Instance.CreateIconSprite("Icon/ImageItem/shoes_Sel");
            m_PlayerInfo.Shoes.select = false;
            m_PlayerInfo.Shoes.autoSelect = true;

            m_PlayerInfo.Jewelry.BgSprite = Singleton<TCIconManager>.Instance.CreateIconSprite("Icon/ImageItem/jewelry");
            m_PlayerInfo.Jewelry.SelSprite = Singleton<TCIconManager>.Instance.CreateIconSprite("Icon/ImageItem/jewelry_Sel");
            m_PlayerInfo.Jewelry.select = false;
            m_PlayerInfo.Jewelry.autoSelect = true;

            // All four slots share the single UIItemTips window for hover tips.
            m_PlayerInfo.Weapon.tipsWnd = Singleton<UIManager>.Instance.GetUI<UIItemTips>();
            m_PlayerInfo.Armor.tipsWnd = Singleton<UIManager>.Instance.GetUI<UIItemTips>();
            m_PlayerInfo.Shoes.tipsWnd = Singleton<UIManager>.Instance.GetUI<UIItemTips>();
            m_PlayerInfo.Jewelry.tipsWnd = Singleton<UIManager>.Instance.GetUI<UIItemTips>();

            m_PlayerInfo.Weapon.itemTypeLimite = TCItemCommon.ItemType.Weapon;
            m_PlayerInfo.Armor.itemTypeLimite = TCItemCommon.ItemType.Clothes;
            m_PlayerInfo.Shoes.itemTypeLimite = TCItemCommon.ItemType.Shoe;
            m_PlayerInfo.Jewelry.itemTypeLimite = TCItemCommon.ItemType.Jewelry;

            m_PlayerStatus.AttrPoint    = GetChildComponent<Text>("AttrPoint", objPlayerStatus);
            m_PlayerStatus.AttrPointEffect = GetChildComponent<TCEffectPlayer>("AttrPointEffect", objPlayerStatus);
            m_PlayerStatus.Exp          = GetChildComponent<UIPropressBar>("Exp", objPlayerStatus);
            m_PlayerStatus.Hp           = GetChildComponent<UIPropressBar>("Hp", objPlayerStatus);
            // The hp and stamina effects are the first TCEffectPlayer found under each bar.
            m_PlayerStatus.HpEffect     = m_PlayerStatus.Hp.GetComponentInChildren<TCEffectPlayer>();
            m_PlayerStatus.Sta          = GetChildComponent<UIPropressBar>("Sta", objPlayerStatus);
            m_PlayerStatus.StaEffect    = m_PlayerStatus.Sta.GetComponentInChildren<TCEffectPlayer>();
            m_PlayerStatus.Atk          = GetChildComponent<UIPropressBar>("Atk", objPlayerStatus);
            m_PlayerStatus.Def          = GetChildComponent<UIPropressBar>("Def", objPlayerStatus);
            m_PlayerStatus.Regen        = GetChildComponent<UIPropressBar>("Regen", objPlayerStatus);
            // These three bars start at 0 of 100. Later updates use 200 as their maximum.
            m_PlayerStatus.Atk.SetValue(0.0f, 100.0f, false,5.0f);
            m_PlayerStatus.Def.SetValue(0.0f, 100.0f, false,5.0f);
            m_PlayerStatus.Regen.SetValue(0.0f, 100.0f, false,5.0f);

            m_BtnAtkAdd     = GetChildComponent<Button>("BtnAtkAdd", objPlayerStatus);
            m_BtnDefAdd     = GetChildComponent<Button>("BtnDefAdd", objPlayerStatus);
            m_BtnRegenAdd   = GetChildComponent<Button>("BtnRegenAdd", objPlayerStatus);
            m_BtnResetAttrPoint       = GetChildComponent<Button>("BtnResetAttrPoint", objPlayerStatus);

            // BuffEffectList maps each buff slot to the effect under it, so OnPlayerBuffUpdate can
            // play that effect when the slot is filled.
            m_PlayerStatus.BuffList = new List<UIImageItem>();
            m_PlayerStatus.BuffEffectList = new Dictionary<UIImageItem, TCEffectPlayer>();
            UIPlayerBuffTips tips = Singleton<UIManager>.Instance.GetUI<UIPlayerBuffTips>();
            // The bound is inclusive, so there are seven slots, Buff1 to Buff7. Once all seven
            // hold data, GetEmptyBuffImage returns null and a new buff is logged as an error
            // instead of shown.
            for (int i = 1; i <= 7; ++i)
            {
                UIImageItem buff = GetChildComponent<UIImageItem>("Buff" + i, objPlayerStatus);
                buff.tipsWnd = tips;
                m_PlayerStatus.BuffList.Add(buff);
                TCEffectPlayer ep = buff.GetComponentInChildren<TCEffectPlayer>();
                m_PlayerStatus.BuffEffectList.Add(buff, ep);
            }

            // Both bag lists share these two sprites.
            Sprite itemBg           = Singleton<TCIconManager>.Instance.CreateIconSprite("Icon/ImageItem/item");
            Sprite itemSel          = Singleton<TCIconManager>.Instance.CreateIconSprite("Icon/ImageItem/item_sel");
            // 物品背包面板
            m_ItemBagScrollRect = GetChildComponent<ScrollRect>("ItemBag", objBag);
            // The list component sits on the ScrollRect's Viewport/Content child.
            m_ItemBagList = GetChildUIWindow<UIImageItemList>("ItemBag", m_ItemBagScrollRect.transform.FindChild("Viewport").FindChild("Content").gameObject );
            m_ItemBagList.SetImageItemList(88, 88, 6, 5, OnClickItemInBag, itemBg, itemSel, 10, 10, OnPointEnterDelegate, OnPointExitDelegate, m_ItemBagScrollRect);
            // Hotkeys bind to the first five slot indices, 0 to 4, and not to particular items. Q
            // uses whatever sits in slot 0, through OnUseItemInBag.
            m_ItemBagList.imgItemArrary[0].RegisterHotkey(KeyCode.Q, OnUseItemInBag);
            m_ItemBagList.imgItemArrary[1].RegisterHotkey(KeyCode.W, OnUseItemInBag);
            m_ItemBagList.imgItemArrary[2].RegisterHotkey(KeyCode.E, OnUseItemInBag);
            m_ItemBagList.imgItemArrary[3].RegisterHotkey(KeyCode.R, OnUseItemInBag);
            m_ItemBagList.imgItemArrary[4].RegisterHotkey(KeyCode.T, OnUseItemInBag);

            RectTransform parent = m_ItemBagList.transform.parent.GetComponent<RectTransform>();
            // The content height is set to the list height so the scroll view can reach every row.
            parent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical , m_ItemBagList.height);
            // 装备背包面板
            m_EquipBagScrollRect = GetChildComponent<ScrollRect>("EquipBag", objBag);
            m_EquipBagList = GetChildUIWindow<UIImageItemList>("EquipBag", m_EquipBagScrollRect.transform.FindChild("Viewport").FindChild("Content").gameObject );
            m_EquipBagList.SetImageItemList(88, 88, 6, 5, OnClickItemInBag, itemBg, itemSel, 10, 10, OnPointEnterDelegate, OnPointExitDelegate, m_EquipBagScrollRect);
            parent = m_EquipBagList.transform.parent.GetComponent<RectTransform>();
            parent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical , m_EquipBagList.height);

            // 系统按钮
            m_BtnExit   = GetChildComponent<RectTransform>("BtnExit", objSystemButton);
            m_BtnResume = GetChildComponent<RectTransform>("BtnResume", objSystemButton);
            m_BtnSetting= GetChildComponent<RectTransform>("BtnSetting", objSystemButton);

            // Subscribes to every kind of player update and to buff changes here. Item updates are
            // subscribed later, in beforeOpen.
            Singleton<TCPlayerManager>.Instance.RegisterListener(this, TCPlayerManager.UpdateInfo.All);

            Singleton<TCBuffQueue>.Instance.RegisterPlayerListener(this);
        }

        /// <summary>
        /// Two overlays share the portrait, and the death-regen overlay takes priority. Its fill is
        /// 1 minus the elapsed fraction, so a timer of 3 with a time of 10 gives 0.7. Otherwise the
        /// away-from-fight overlay takes the ratio directly: it hides at exactly 1.0 and is shown
        /// at any other value.
        /// </summary>
        public void UpdateAwayFromFighting(TCCombatPlayer combat)
        {
            if (combat.bRegenForDeath)
            {
                m_PlayerInfo.awaryFromFight.enabled = false;
                m_PlayerInfo.deathRegen.enabled = true;
                m_PlayerInfo.deathRegen.fillAmount = 1.0f - combat.regenForDeathTimer / combat.regenForDeathTime;
            }
            else
            {
                m_PlayerInfo.deathRegen.enabled = false;
                m_PlayerInfo.awaryFromFight.fillAmount = combat.awayFromFigthTimeRatio;
                if (m_PlayerInfo.awaryFromFight.fillAmount == 1.0f)
                {
                    m_PlayerInfo.awaryFromFight.enabled = false;
                }
                else if (m_PlayerInfo.awaryFromFight.enabled == false)
                {
                    m_PlayerInfo.awaryFromFight.enabled = true;
                }
            }
        }

        /// <summary>
        /// Plays the warning effect. Other code triggers it through this public method.
        /// </summary>
        public void Warning()
        {
            m_WarnginEffect.Play(1, 2);
        }

        /// <summary>
        /// Hovering a bag item clears its new-item mark, on both the image and the item instance.
        /// If the item is equipment, the hover also highlights the equipment slot it would go into.
        /// The check on position restricts this to items in the bag.
        /// </summary>
        void OnPointEnterDelegate(UIImageItem image)
        {
            if (image!=null)
            {
                TCItemInstance itemIns = image.datas as TCItemInstance;
                if (itemIns!=null&&itemIns.position == TCItemQueue.ItemPosition.Bag)
                {
                    TCItemQueue.ItemPosition equipPos = TCItemQueue.GetItemPositionByEquipType(itemIns.config.type);
                    if (itemIns.config.IsEquip)
                    {
                        var uiItem = GetUIImageItemByItemPos(equipPos);
                        uiItem.select = true;
                    }
                    image.mark = false;
                    itemIns.newItemMark = false;
                }
            }
        }

        /// <summary>
        /// Every exit clears all four slot highlights, whichever item was hovered.
        /// </summary>
        void OnPointExitDelegate(UIImageItem item)
        {
            playerInfo.Armor.select     = false;
            playerInfo.Shoes.select     = false;
            playerInfo.Weapon.select    = false;
            playerInfo.Jewelry.select   = false;
        }

        void OnPointEnter(GameObject obj,BaseEventData evenData)
        {
            m_bPointEnter = true;
            // Resets the cursor to normal whenever the pointer enters the HUD.
            Singleton<TCCursorManager>.Instance.OnNormal();
        }

        void OnPointExit(GameObject obj, BaseEventData evenData)
        {
            m_bPointEnter = false;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the condition reads as "left double-click, or any
        /// right click". Either one unequips the item in the slot. Clicks on an empty slot are
        /// ignored.
        /// </summary>
        void OnClickEquip(GameObject obj,BaseEventData evenData)
        {
            PointerEventData pointData  = evenData as PointerEventData;
            UIImageItem item    = obj.GetComponent<UIImageItem>();

            // 检查状态
            if (item != null && item.datas != null )
            {
                // 双击使用
                if (pointData.button == PointerEventData.InputButton.Left && pointData.clickCount == 2 || 
                    pointData.button == PointerEventData.InputButton.Right)
                {
                    Singleton<TCItemQueue>.Instance.UnloadEquipment(item.datas as TCItemInstance);
                }
            }
        }

        /// <summary>
        /// While an item use is pending, a left or right click cancels it instead of using the
        /// clicked item. Otherwise a left double-click or a right click on a filled slot calls
        /// PreUseItem. Middle clicks do nothing in either case.
        /// </summary>
        void OnClickItemInBag(UIImageItem item, PointerEventData evenData)
        {
            // 如果在使用道具中
            if (Singleton<TCItemQueue>.Instance.IsUsingItem)
            {
                // 取消使用道具
                if (evenData.button == PointerEventData.InputButton.Right ||
                    evenData.button == PointerEventData.InputButton.Left)
                {
                    Singleton<TCItemQueue>.Instance.OnCancelUseItem();
                }
            }
            else
            {
                // 检查状态
                if (item.datas != null)
                {
                    // 双击使用
                    if (evenData.button == PointerEventData.InputButton.Left && evenData.clickCount == 2 ||
                        evenData.button == PointerEventData.InputButton.Right)
                    {
                        Singleton<TCItemQueue>.Instance.PreUseItem(item.datas as TCItemInstance);
                    }
                }
            }
        }

        /// <summary>
        /// Hotkey path for the first five bag slots. It does nothing while UIGame or the volume
        /// window is showing. Pressing the hotkey of the item already pending leaves it pending.
        /// Pressing a different one cancels the pending item and pre-uses the new one.
        /// </summary>
        void OnUseItemInBag(UIImageItem img)
        {
            if (img.datas != null)
            {
                if (UIGame.instance.isShow || UIVolumnSettingWnd.instance.isShow)
                {
                    return;
                }
                TCItemInstance item = img.datas as TCItemInstance;
                TCItemInstance itemusing = Singleton<TCItemQueue>.Instance.GetItemUsing();
                if (item != null)
                {
                    if (itemusing != null)
                    {
                        if (itemusing != item)
                        {
                            Singleton<TCItemQueue>.Instance.OnCancelUseItem();
                            Singleton<TCItemQueue>.Instance.PreUseItem(img.datas as TCItemInstance);
                        }
                    }
                    else
                    {
                        Singleton<TCItemQueue>.Instance.PreUseItem(img.datas as TCItemInstance);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the transient visuals and forces the item tab to be active. It then subscribes to
        /// item changes and replays the current player state. Returning true lets the window open.
        /// </summary>
        protected override bool beforeOpen(object param1 = null, object param2 = null, object param3 = null)
        {
            // 重置状态
            m_DeathWarningEffect.SetValue(1.0f);

            m_ItemTabMark.enabled = false;
            m_EquipTabMark.enabled = false;
            // The tab handlers ignore their arguments, so null is enough to call one directly.
            OnSwitchItemBag(null, null);
            Singleton<TCItemQueue>.Instance.RegisterListener(TCItemQueue.ItemPosition.All, this);
            // FireListener sends the current player state to this window only. Attribute runs both
            // PlayerStatusUpdate and PlayerAttrUpdate, and the Status call afterwards runs
            // PlayerStatusUpdate once more.
            Singleton<TCPlayerManager>.Instance.FireListener(this,Singleton<TCPlayerManager>.Instance.player,TCPlayerManager.UpdateInfo.Attribute);
            Singleton<TCPlayerManager>.Instance.FireListener(this,Singleton<TCPlayerManager>.Instance.player,TCPlayerManager.UpdateInfo.LevelAndGold);
            Singleton<TCPlayerManager>.Instance.FireListener(this,Singleton<TCPlayerManager>.Instance.player,TCPlayerManager.UpdateInfo.RoleInfo);
            Singleton<TCPlayerManager>.Instance.FireListener(this,Singleton<TCPlayerManager>.Instance.player,TCPlayerManager.UpdateInfo.Status);

            return true;
        }

        /// <summary>
        /// Clears every view so nothing from the last session shows on the next open. Resetting the
        /// m_old* values makes the first update after reopening treat every value as changed.
        /// </summary>
        protected override void beforeClose()
        {
            // 清除物品栏信息
            m_ItemBagList.Reset(false);
            m_EquipBagList.Reset(false);

            // 清除人物信息
            m_PlayerInfo.Armor.ResetImage();
            m_PlayerInfo.Shoes.ResetImage();
            m_PlayerInfo.Weapon.ResetImage();
            m_PlayerInfo.Jewelry.ResetImage();

            // 清除buff
            foreach (UIImageItem item in m_PlayerStatus.BuffList)
            {
                item.ResetImage();
            }

            // 清除状态
            ResetPlayerStatus();

            // 清除所有tips
            UITalkBubble.CloseAllTalkBubles();

            // Zeroing these makes the next LevelAndGold and Attribute updates pulse any nonzero
            // values.
            m_oldGold = 0;
            m_oldLevel = 0;
            m_oldAttrPoint = 0;
            // A fresh property object means any hp or stamina maximum above its defaults counts as
            // a rise on the next Attribute update.
            m_oldExtProperty = new TCCombatProperty();
        }

        /// <summary>
        /// Two separate rules cancel a pending item use. A mouse release or Escape cancels it
        /// whenever the pointer is outside the bag. A mouse press or Escape cancels it while the
        /// pointer is over this window.
        /// </summary>
        void GetInput()
        {
            if (Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape))
            {
                if (Singleton<TCItemQueue>.Instance.GetItemUsing() != null && !m_mouseInBagArea)
                {
                    Singleton<TCItemQueue>.Instance.OnCancelUseItem();
                }
            }
            if (m_bPointEnter)
            {
                if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Escape))
                {
                    Singleton<TCItemQueue>.Instance.OnCancelUseItem();
                }
            }

            // 二级物品栏
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                // The active tab is the non-interactable one. An interactable item tab therefore
                // means the equipment bag is showing, and Tab switches back to the item bag.
                if (m_BtnItemTab.interactable)
                {
                    OnSwitchItemBag(null, null);
                    m_BtnItemTab.GetComponent<UIEventListener>().PlayClickSound();
                }
                else
                {
                    OnSwitchEquipBag(null, null);
                    m_BtnEquipTab.GetComponent<UIEventListener>().PlayClickSound();
                }
            }

            // 快捷键
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                // Keys 1 to 4 toggle Weapon, Armor, Jewelry and Shoe in that order, through
                // SwitchEquip.
                SwitchEquip(TCItemQueue.ItemPosition.Weapon);
                m_PlayerInfo.Weapon.gameObject.GetComponent<UIEventListener>().PlayClickSound();
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                SwitchEquip(TCItemQueue.ItemPosition.Armor);
                m_PlayerInfo.Weapon.gameObject.GetComponent<UIEventListener>().PlayClickSound();
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                SwitchEquip(TCItemQueue.ItemPosition.Jewelry);
                m_PlayerInfo.Weapon.gameObject.GetComponent<UIEventListener>().PlayClickSound();
            }
            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                SwitchEquip(TCItemQueue.ItemPosition.Shoe);
                m_PlayerInfo.Weapon.gameObject.GetComponent<UIEventListener>().PlayClickSound();
            }
        }

        /// <summary>
        /// Input is read only when a loading window exists and is hidden, and the model parent,
        /// UIGame and the volume window are all hidden. The system-button slide advances every
        /// frame regardless.
        /// </summary>
        void Update()
        {
            if (Singleton<UIManager>.Instance.uiLoading != null && !Singleton<UIManager>.Instance.uiLoading.isShow
                && !Singleton<UIManager>.Instance.modelParent.isShow && !UIGame.instance.isShow && !UIVolumnSettingWnd.instance.isShow)
            {
                GetInput();
            }
            ButtonAnimation();
        }

        /// <summary>
        /// Toggles a slot. A filled slot is unequipped. An empty slot is filled with the matching
        /// bag item of highest value: with bag weapons of value 5, 9 and 7, the one worth 9 is
        /// equipped. GetInput passes only the four equipment positions.
        /// </summary>
        void SwitchEquip(TCItemQueue.ItemPosition pos)
        {
            UIImageItem itemImage = GetUIImageItemByItemPos(pos);
            if (itemImage.datas != null)
            {
                // 卸下这个装备，那么背包中同类型装备保持未读
                Singleton<TCItemQueue>.Instance.UnloadEquipment(itemImage.datas as TCItemInstance);
            }
            else
            {
                // 寻找背包中同类型装备
                TCItemCommon.ItemType equipType = TCItemCommon.ItemType.Normal;
                switch (pos)
                {
                    case TCItemQueue.ItemPosition.Weapon:
                        equipType = TCItemCommon.ItemType.Weapon;
                        break;
                    case TCItemQueue.ItemPosition.Armor:
                        equipType = TCItemCommon.ItemType.Clothes;
                        break;
                    case TCItemQueue.ItemPosition.Jewelry:
                        equipType = TCItemCommon.ItemType.Jewelry;
                        break;
                    case TCItemQueue.ItemPosition.Shoe:
                        equipType = TCItemCommon.ItemType.Shoe;
                        break;
                    default:
                        break;
                }
                TCItemInstance bestEquip = null;
                // A null bag array skips the search, so nothing is equipped.
                TCItemInstance[] itemArray = Singleton<TCItemQueue>.Instance.GetItemInstancesByPos(TCItemQueue.ItemPosition.Bag);
                if (itemArray != null)
                {
                    bool bAnyEquipHasFlag = false;
                    // While it searches, the loop also checks whether any other bag equipment
                    // still has a new mark. An item that becomes the current best on its turn
                    // skips that check through continue.
                    foreach (TCItemInstance it in itemArray)
                    {
                        if (it.config.type == equipType)
                        {
                            if (bestEquip == null || bestEquip.value < it.value)
                            {
                                bestEquip = it;
                                continue;
                            }
                        }
                        if (it.config.IsEquip && it.newItemMark)
                        {
                            bAnyEquipHasFlag = true;
                        }
                    }
                    // The chosen item is about to be worn, so its new mark is cleared first.
                    if (bestEquip != null)
                    {
                        // 装备将被装上使用掉，所以标记清空
                        bestEquip.newItemMark = false;
                        // The equipment tab marker goes out only when no other marked equipment
                        // remains in the bag.
                        if (bAnyEquipHasFlag == false)
                        {
                            m_EquipTabMark.enabled = false;
                        }
                        Singleton<TCItemQueue>.Instance.PutOnEquipment(bestEquip);
                    }
                }
            }
        }

        /// <summary>
        /// Routes each update kind to its handler. RoleInfo rebuilds the portrait from the player's
        /// death count, and Attribute refreshes both the bars and the point buttons. A null player
        /// is ignored.
        /// </summary>
        public void PlayerInfoUpdate(TCPlayer player, TCPlayerManager.UpdateInfo type)
        {
            if (player == null)
            {
                return;
            }
            if (type == TCPlayerManager.UpdateInfo.RoleInfo)
            {
                //头像
                m_PlayerInfo.Icon.sprite = Singleton<TCIconManager>.Instance.CreatePlayerIconSprite(player.combat.deathTimes);
            }
            else if (type == TCPlayerManager.UpdateInfo.LevelAndGold)
            {
                PlayerLevelGoldUpdate(player);
            }
            else if (type == TCPlayerManager.UpdateInfo.Status)
            {
                PlayerStatusUpdate(player);
            }
            else if (type == TCPlayerManager.UpdateInfo.Attribute)
            {
                PlayerStatusUpdate(player);
                PlayerAttrUpdate(player);
            }
        }

        /// <summary>
        /// The add buttons are enabled only while unspent points remain. The reset button is
        /// decided separately afterwards, and that second decision overrides the first.
        /// </summary>
        void PlayerAttrUpdate(TCPlayer player)
        {
            if (player.combat.attributePoint.leftPoint > 0)
            {
                m_BtnAtkAdd.interactable = true;
                m_BtnDefAdd.interactable = true;
                m_BtnRegenAdd.interactable = true;
                m_BtnResetAttrPoint.interactable = true;
            }
            else
            {
                m_BtnAtkAdd.interactable = false;
                m_BtnDefAdd.interactable = false;
                m_BtnRegenAdd.interactable = false;
                m_BtnResetAttrPoint.interactable = false;
            }

            // Reset needs enough gold and at least one spent point. With 10 total points: 10 left
            // disables it. 7 left with 50 gold against a cost of 100 disables it. 7 left with 150
            // gold enables it, and so does 0 left with enough gold.
            if (player.combat.gold < player.combat.attributePoint.resetMoney || player.combat.attributePoint.leftPoint == player.combat.attributePoint.totalPoint)
            {
                m_BtnResetAttrPoint.interactable = false;
            }
            else
            {
                m_BtnResetAttrPoint.interactable = true;
            }

            // Pulses only when unspent points increase. Spending a point lowers the count and does
            // not pulse.
            if (m_oldAttrPoint < player.combat.attributePoint.leftPoint)
            {
                m_PlayerStatus.AttrPoint.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                CancelInvoke("AttrPointAnimation");
                InvokeRepeating("AttrPointAnimation", 0, 0.1f);
                m_PlayerStatus.AttrPointEffect.Play(1, 2);
            }
            m_oldAttrPoint = player.combat.attributePoint.leftPoint;

            // An hp or stamina maximum that rose since the last stored value pulses its label and
            // plays its effect. A maximum that falls does nothing.
            bool bFlag = false;
            if (m_oldExtProperty.hpMax < player.combat.externProperties.hpMax)
            {
                m_PlayerStatus.Hp.text.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                CancelInvoke("HpAnimation");
                InvokeRepeating("HpAnimation", 0, 0.1f);
                m_PlayerStatus.HpEffect.Play(1, 2);
                bFlag = true;
            }
            if (m_oldExtProperty.staMax < player.combat.externProperties.staMax)
            {
                m_PlayerStatus.Sta.text.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	            CancelInvoke("StaAnimation");
	            InvokeRepeating("StaAnimation", 0, 0.1f);
                m_PlayerStatus.StaEffect.Play(1, 2);
                bFlag = true;
	        }
	        if (bFlag)
            {
                m_oldExtProperty = player.combat.externProperties;
	        }
        }

        /// <summary>
        /// Writes the level and gold labels, then pulses whichever changed in either direction, so
        /// spending gold pulses too. The reset-button rule is repeated here because a gold change
        /// alone can make the reset affordable or not.
        /// </summary>
        void PlayerLevelGoldUpdate(TCPlayer player)
        {
            if (player != null)
            {
                // 显示玩家等级
                if (m_PlayerInfo.Level != null && m_PlayerInfo.Gold != null)
                {
                    m_PlayerInfo.Level.text = player.combat.level.ToString();
                    m_PlayerInfo.Gold.text = player.combat.gold.ToString();
                    // Each pulse first snaps the label back to scale 1 and cancels any running
                    // repeat, so a new change restarts the pulse.
                    if (m_oldGold != player.combat.gold)
                    {
                        m_PlayerInfo.Gold.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        m_PlayerInfo.GoldEffect.Play(1, 2);
                        CancelInvoke("GoldAnimation");
                        InvokeRepeating("GoldAnimation", 0, 0.1f);
                    }
                    if (m_oldLevel != player.combat.level)
                    {
                        m_PlayerInfo.Level.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        m_PlayerInfo.LevelEffect.Play(1,2);
                        CancelInvoke("LevelAnimation");
                        InvokeRepeating("LevelAnimation", 0, 0.1f);
                    }

                    m_oldGold = player.combat.gold;
                    m_oldLevel = player.combat.level;
                }

                if (player.combat.gold < player.combat.attributePoint.resetMoney || player.combat.attributePoint.leftPoint == player.combat.attributePoint.totalPoint)
                {
                    m_BtnResetAttrPoint.interactable = false;
                }
                else
                {
                    m_BtnResetAttrPoint.interactable = true;
                }
            }
        }

        /// <summary>
        /// One tick of a grow-then-shrink pulse, driven every 0.1 s by InvokeRepeating. From scale
        /// 1 toward 1.3 with fraction 0.7, the 3D distance goes 0.52, 0.156, 0.047, then 0.014,
        /// which is below 0.02, so the phase flips on the fourth tick. The method returns false
        /// only when the shrink phase ends. At that point it sets the flag back to true for the
        /// next pulse.
        /// </summary>
        bool TextAnimation(Transform target, ref bool breverse)
        {
            if (breverse)
            {
                if (Vector3.Distance(target.transform.localScale, m_TextScale) > 0.02f)
                {
                    target.localScale = Vector3.Lerp(target.localScale, m_TextScale, 0.01f * m_TextAnimSpeed);
                }
                else
                {
                    breverse = false;
                }
            }
            else
            {
                if (Vector3.Distance(target.localScale, new Vector3(1.0f, 1.0f, 1.0f)) > 0.02)
                {
                    target.localScale = Vector3.Lerp(target.localScale, new Vector3(1.0f, 1.0f, 1.0f), 0.01f * m_TextAnimSpeed);
                }
                else
                {
                    breverse = true;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// When TextAnimation reports the end, this stops the repeat and snaps the label to exactly
        /// 1. The Lerp alone stops within 0.02 of it.
        /// </summary>
        void GoldAnimation()
        {
            if (TextAnimation(m_PlayerInfo.Gold.transform, ref m_bGoldAnimReverse) == false)
            {
                CancelInvoke("GoldAnimation");
                m_PlayerInfo.Gold.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }

        void LevelAnimation()
        {
            if (TextAnimation(m_PlayerInfo.Level.transform, ref m_bLevelAnimReverse) == false)
            {
                CancelInvoke("LevelAnimation");
                m_PlayerInfo.Level.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }

        void AttrPointAnimation()
        {
            if (TextAnimation(m_PlayerStatus.AttrPoint.transform, ref m_bAttrPointAnimReverse) == false)
            {
                CancelInvoke("AttrPointAnimation");
                m_PlayerStatus.AttrPoint.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }

        void HpAnimation()
        {
            if (TextAnimation(m_PlayerStatus.Hp.text.transform, ref m_bHpAnimReverse) == false)
            {
                CancelInvoke("HpAnimation");
                m_PlayerStatus.Hp.text.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }

        void StaAnimation()
        {
            if (TextAnimation(m_PlayerStatus.Sta.text.transform, ref m_bStaAnimReverse) == false)
            {
                CancelInvoke("StaAnimation");
                m_PlayerStatus.Sta.text.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }

        /// <summary>
        /// Looks in the equipment bag or the item bag, depending on config.IsEquip.
        /// </summary>
        public UIImageItem GetImageItemByItem(TCItemInstance item)
        {
            if (item.config.IsEquip)
            {
                return m_EquipBagList.GetItemImageByItem(item);
            }
            else
            {
                return m_ItemBagList.GetItemImageByItem(item);
            }
        }

        /// <summary>
        /// Finds a free slot in the bag that matches the item's kind.
        /// </summary>
        public UIImageItem GetEmptyItem(TCItemInstance item)
        {
            if (item.config.IsEquip)
            {
                return m_EquipBagList.GetEmptyItem();
            }
            else
            {
                return m_ItemBagList.GetEmptyItem();
            }
        }

        /// <summary>
        /// Zeroes every bar. Experience gets a maximum of 100, health 0, stamina 100, and the three
        /// attributes 200. The last three m_old* values go to 0, so the next PlayerStatusUpdate
        /// sets those bars directly instead of animating a rise.
        /// </summary>
        void ResetPlayerStatus()
        {
            SetUIProgressBarDataExp(m_PlayerStatus.Exp, 0.0f, 100.0f);
            SetUIProgressBarData(m_PlayerStatus.Hp, 0.0f, 0.0f);
            m_DeathWarningEffect.SetValue(1.0f);
            SetUIProgressBarData(m_PlayerStatus.Sta, 0.0f, 100.0f);
            SetUIProgressBarDataEx(m_PlayerStatus.Atk, 0.0f, 200.0f, 0);
            m_oldAtk = 0.0f;
            SetUIProgressBarDataEx(m_PlayerStatus.Def, 0.0f, 200.0f, 0);
            m_oldDef = 0.0f;
            SetUIProgressBarDataEx(m_PlayerStatus.Regen, 0.0f, 200.0f, 0);
            m_oldReg = 0.0f;
            m_PlayerStatus.AttrPoint.text = "0";
        }

        /// <summary>
        /// Last attribute values shown. PlayerStatusUpdate treats 0 as "no previous value" and sets
        /// the bar directly.
        /// </summary>
        float m_oldAtk;
        float m_oldDef;
        float m_oldReg;
        /// <summary>
        /// The health bar is scaled against properties.hpMax. The health effect and the death
        /// warning instead use combat.hpMax. Each attribute bar either animates a rise or is set
        /// directly, depending on the previous value.
        /// </summary>
        void PlayerStatusUpdate(TCPlayer player)
        {
            if (player != null)
            {
                SetUIProgressBarDataExp(m_PlayerStatus.Exp, player.combat.exp, player.combat.expMax);
                SetUIProgressBarData(m_PlayerStatus.Hp, player.combat.hp, player.combat.properties.hpMax);
                // At full health the health effect stops. Below full, Play(1, -1) runs only while
                // the player is away from fighting, not regenerating from death and not in
                // stopRegenStatus. Any other state calls StopInfinite.
                if (player.combat.hp == player.combat.hpMax)
                {
                    m_PlayerStatus.HpEffect.StopInfinite();
                }
                else
                {
                    if (player.combat.bAwayFromFighting && player.combat.bRegenForDeath == false && !player.combat.stopRegenStatus)
                    {
                        m_PlayerStatus.HpEffect.Play(1, -1);
                    }
                    else
                    {
                        m_PlayerStatus.HpEffect.StopInfinite();
                    }
                }

                // The warning scales linearly below half health. 30 of 100 gives 0.3 * 2 = 0.6,
                // and anything from half upward gives 1.
                if (player.combat.hp < player.combat.hpMax)
                {
                    float percent = player.combat.hp / player.combat.hpMax;
                    if (percent >= 0.5f)
                    {
                        m_DeathWarningEffect.SetValue(1.0f);
                    }
                    else
                    {
                        m_DeathWarningEffect.SetValue(percent * 2.0f);
                    }
                }
                
                SetUIProgressBarData(m_PlayerStatus.Sta, player.combat.sta, player.combat.properties.staMax);
                // There are three cases. A dead player with atk 0 animates up to properties.atk. A
                // changed, previously known property also animates to the new value, so an old 20
                // and a new 25 call SetValueRaise(25, 200, 5). Otherwise the bar is set directly
                // to combat.atk with the spent points in its label.
                if (!player.alive && player.combat.atk == 0)
                {
                    m_PlayerStatus.Atk.SetValueRaise(player.combat.properties.atk, 200, 5);
                }
                else if (m_oldAtk != 0 && m_oldAtk != player.combat.properties.atk)
                {
                    m_PlayerStatus.Atk.SetValueRaise(player.combat.properties.atk, 200, 5);
                }
                else
                {
                    SetUIProgressBarDataEx(m_PlayerStatus.Atk, player.combat.atk, 200.0f, player.combat.attributePoint.atkPoint);
                }
                m_oldAtk = player.combat.properties.atk;

                if (!player.alive && player.combat.def == 0)
                {
                    m_PlayerStatus.Def.SetValueRaise(player.combat.properties.def, 200, 5);
                }
                else
                if (m_oldDef != 0 && m_oldDef != player.combat.properties.def)
                {
                    m_PlayerStatus.Def.SetValueRaise(player.combat.properties.def, 200, 5);
                }
                else
                {
                    SetUIProgressBarDataEx(m_PlayerStatus.Def, player.combat.def, 200.0f,player.combat.attributePoint.defPoint);
                }
                m_oldDef = player.combat.properties.def;

                // While regenerating from death, the bar is always set directly from
                // properties.regen. Otherwise a changed value animates, and an unchanged or first
                // value is set from combat.regen.
                if (m_oldReg != 0 && m_oldReg != player.combat.properties.regen)
                {
                    if (player.combat.bRegenForDeath)
                    {
                        SetUIProgressBarDataEx(m_PlayerStatus.Regen, player.combat.properties.regen, 200.0f, player.combat.attributePoint.regenPoint);
                    }
                    else
                    {
                        m_PlayerStatus.Regen.SetValueRaise(player.combat.properties.regen, 200, 5);
                    }
                }
                else
                {
                    if (player.combat.bRegenForDeath)
                    {
                        SetUIProgressBarDataEx(m_PlayerStatus.Regen, player.combat.properties.regen, 200.0f, player.combat.attributePoint.regenPoint);
                    }
                    else
                    {
                        SetUIProgressBarDataEx(m_PlayerStatus.Regen, player.combat.regen, 200.0f, player.combat.attributePoint.regenPoint);
                    }
                }
                m_oldReg = player.combat.properties.regen;

                // Shows the unspent attribute points.
                m_PlayerStatus.AttrPoint.text = player.combat.attributePoint.leftPoint.ToString();
            }
        }

        /// <summary>
        /// Passes false as the third SetValue argument, where the other two bar helpers pass true.
        /// The label truncates both numbers: 45.7 of 100 reads "45 / 100".
        /// </summary>
        void SetUIProgressBarDataExp(UIPropressBar bar, float value, float valueMax)
        {
            if (bar != null)
            {
                bar.SetValue(value, valueMax, false,5.0f);
                bar.msg = ((int)value).ToString() + " / " + ((int)valueMax).ToString();
            }
        }

        /// <summary>
        /// Labels the bar as truncated "value / max". Health 99.9 of 120 reads "99 / 120".
        /// </summary>
        void SetUIProgressBarData(UIPropressBar bar, float value, float valueMax)
        {
            if (bar != null)
            {
                if (Singleton<TCPlayerManager>.Instance.player.alive)
                {
                    bar.SetValue(value, valueMax, true,5.0f);
                }
                else
                {
                    bar.SetValue(value, valueMax, true, 5.0f);
                }
                bar.msg = ((int)value).ToString() + " / " + ((int)valueMax).ToString();
            }
        }

        /// <summary>
        /// Labels the bar with the value and the points spent on it. A value of 35 with 3 points
        /// reads "35(+3)".
        /// </summary>
        void SetUIProgressBarDataEx(UIPropressBar bar, float value, float valueMax, int externValue)
        {
            if (bar != null)
            {
                if (Singleton<TCPlayerManager>.Instance.player.alive)
                {
                    bar.SetValue(value, valueMax, true, 5.0f);
                }
                else
                {
                    bar.SetValue(value, valueMax, true, 5.0f);
                }
                bar.msg = ((int)value).ToString() + "(+" + externValue.ToString() + ")";
            }
        }

        /// <summary>
        /// The four equipment positions go to UpdateEquip. Any other position, including the bag
        /// and the in-use position, goes to UpdateItemBag.
        /// </summary>
        public void ItemUpdate(TCItemQueue.ItemPosition pos, TCItemInstance item, TCItemQueue.ItemOperation ope)
        {
            if (pos == TCItemQueue.ItemPosition.Armor ||
                pos == TCItemQueue.ItemPosition.Jewelry ||
                pos == TCItemQueue.ItemPosition.Shoe ||
                pos == TCItemQueue.ItemPosition.Weapon )
            {
                UpdateEquip(pos, item, ope);
            }
            else
            {
                UpdateItemBag(pos, item, ope);
            }
        }

        /// <summary>
        /// Add fills the slot and Remove clears it, and any other operation leaves the slot as it
        /// is. After every event the set check runs again and its result goes to the player's
        /// combat object. That result is null when no complete set is worn.
        /// </summary>
        void UpdateEquip(TCItemQueue.ItemPosition pos, TCItemInstance item, TCItemQueue.ItemOperation ope)
        {
            UIImageItem image = GetUIImageItemByItemPos(pos);
            if (image != null)
            {
                if (ope == TCItemQueue.ItemOperation.Add)
                {
                    TCItemQueue.SetImageItemData(image, item);
                }
                else if (ope == TCItemQueue.ItemOperation.Remove)
                {
                    image.ResetImage();
                }
                // 检查装备是否齐全
                TCEquipmentConfig equipConfig = CheckEquipment();
                // 设置角色装备
                Singleton<TCPlayerManager>.Instance.player.combat.OnUpdateEquipment(equipConfig);
            }
            else
            {
                // Positions without a slot only log a warning, and the set is not re-evaluated.
                Debug.LogWarning("找不到itemPosition为" + pos + "的控件");
            }
        }

        /// <summary>
        /// A set counts only when all four slots are filled. Armor, jewelry and shoes must then
        /// match the ids in the config named by the weapon's equipmentId. A weapon whose config is
        /// missing, or any one mismatched piece, gives null.
        /// </summary>
        TCEquipmentConfig CheckEquipment()
        {
            UIImageItem weapon = GetUIImageItemByItemPos(TCItemQueue.ItemPosition.Weapon);
            UIImageItem armor = GetUIImageItemByItemPos(TCItemQueue.ItemPosition.Armor);
            UIImageItem jewelry = GetUIImageItemByItemPos(TCItemQueue.ItemPosition.Jewelry);
            UIImageItem shoe = GetUIImageItemByItemPos(TCItemQueue.ItemPosition.Shoe);
            if (weapon.datas != null && armor.datas != null && jewelry.datas != null && shoe.datas != null)
            {
                TCItemInstance itemW = weapon.datas as TCItemInstance;
                TCEquipmentConfig equipConfig = Singleton<TCItemManager>.Instance.GetEquipmentConfig(itemW.config.equipmentId);
                if (equipConfig != null)
                {
                    if ((armor.datas as TCItemInstance).config.id == equipConfig.armorId && (jewelry.datas as TCItemInstance).config.id == equipConfig.jewelryId && (shoe.datas as TCItemInstance).config.id == equipConfig.shoesId)
                    {
                        return equipConfig;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Shoe maps to the Shoes slot. Positions that are not equipment slots return null.
        /// </summary>
        UIImageItem GetUIImageItemByItemPos(TCItemQueue.ItemPosition pos)
        {
            switch (pos)
            {
                case TCItemQueue.ItemPosition.Weapon:
                    return m_PlayerInfo.Weapon;
                case TCItemQueue.ItemPosition.Armor:
                    return m_PlayerInfo.Armor;
                case TCItemQueue.ItemPosition.Shoe:
                    return m_PlayerInfo.Shoes;
                case TCItemQueue.ItemPosition.Jewelry:
                    return m_PlayerInfo.Jewelry;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The in-use position only grays the item's bag image on Add and restores it on any other
        /// operation. It then returns without touching the bag lists.
        /// </summary>
        void UpdateItemBag(TCItemQueue.ItemPosition pos, TCItemInstance item, TCItemQueue.ItemOperation ope)
        {
            if (pos == TCItemQueue.ItemPosition.Using)
            {
                if (ope == TCItemQueue.ItemOperation.Add)
                {
                    UIImageItem image = GetImageItemByItem(item);
                    if (image != null)
                    {
                        image.SetGray(true);
                    }
                }
                else
                {
                    UIImageItem image = GetImageItemByItem(item);
                    if (image != null)
                    {
                        image.SetGray(false);
                    }
                }
                return;
            }

            if (ope == TCItemQueue.ItemOperation.Add)
            {
                if (item.config.IsEquip)
                {
                    // The tab marker follows the item's newItemMark, so adding an item that is not
                    // new turns off a marker already showing. The active tab, the non-interactable
                    // one, never shows it.
                    if (m_BtnEquipTab.interactable)
                    {
                        m_EquipTabMark.enabled = item.newItemMark;
                    }
                    TCItemQueue.SetImageItemListData(m_EquipBagList, item);
                }
                else
                {
                    if (m_BtnItemTab.interactable)
                    {
                        m_ItemTabMark.enabled = item.newItemMark;
                    }
                    TCItemQueue.SetImageItemListData(m_ItemBagList, item);
                }
            }
            else if (ope == TCItemQueue.ItemOperation.Remove)
            {
                // Remove clears the bag image that holds this exact item. An item that is not
                // found is ignored.
                UIImageItem image;
                if (item.config.IsEquip)
                {
                    image = m_EquipBagList.GetItemByDatas(item);
                }
                else
                {
                    image = m_ItemBagList.GetItemByDatas(item);
                }
                if (image != null)
                {
                    image.ResetImage();
                }
            }
            else
            {
                // Any other operation refreshes the image that already holds this item.
                UIImageItem image;
                if (item.config.IsEquip)
                {
                    image = m_EquipBagList.GetItemByDatas(item);
                }
                else
                {
                    image = m_ItemBagList.GetItemByDatas(item);
                }
                if (image != null)
                {
                    TCItemQueue.SetImageItemData(image, item);
                }
            }
        }

        void OnPointEnterBagOrEquipArea(GameObject go, BaseEventData evenData)
        {
            m_mouseInBagOrEquipArea = true;
        }

        void OnPointExitBagOrEquipArea(GameObject go, BaseEventData evenData)
        {
            m_mouseInBagOrEquipArea = false;
        }

        /// <summary>
        /// The bag counts as part of the combined area too, so both flags are set here and cleared
        /// on exit.
        /// </summary>
        void OnPointEnterBag(GameObject go, BaseEventData evenData)
        {
            m_mouseInBagOrEquipArea = true;
            m_mouseInBagArea = true;
        }

        void OnPointExitBag(GameObject go, BaseEventData evenData)
        {
            m_mouseInBagOrEquipArea = false;
            m_mouseInBagArea = false;
        }

        /// <summary>
        /// Only this click path turns on the panel's raycast before showing.
        /// </summary>
        void OnShowSysButtonByButton(GameObject go, BaseEventData evenData)
        {
            m_imageSystemButton.raycastTarget = true;
            OnShowSysButton(go, evenData);
        }

        /// <summary>
        /// All three buttons stay non-interactable until ButtonAnimation finishes sliding them in.
        /// The timer restarts so the stagger begins from now.
        /// </summary>
        void OnShowSysButton(GameObject go, BaseEventData evenData)
        {
            m_showButton = true;
            m_showButtonAnimtion = true;
            m_BtnSetting.GetComponent<Button>().interactable = false;
            m_BtnResume.GetComponent<Button>().interactable = false;
            m_BtnExit.GetComponent<Button>().interactable = false;
            m_Timer = 0;
        }

        /// <summary>
        /// Hiding also turns off the panel raycast, so pointer enter cannot reopen it until
        /// ShowButton is clicked again.
        /// </summary>
        void OnHideSysButton(GameObject go, BaseEventData evenData)
        {
            m_Timer = 0.0f;
            m_showButton = false;
            m_showButtonAnimtion = true;
            m_BtnSetting.GetComponent<Button>().interactable = false;
            m_BtnResume.GetComponent<Button>().interactable = false;
            m_BtnExit.GetComponent<Button>().interactable = false;
            m_imageSystemButton.raycastTarget = false;
        }

        /// <summary>
        /// Showing slides Exit, then Resume after 0.1 s, then Setting after 0.2 s, toward y = 0. It
        /// finishes once Setting is within 1 unit, because Lerp only approaches its target. Hiding
        /// reverses the order toward y = 80 and finishes when Exit reaches 80. Both directions
        /// re-enable the buttons at the end.
        /// </summary>
        void ButtonAnimation()
        {
            if (!m_showButtonAnimtion)
                return;

            m_Timer += Time.deltaTime;

            if (m_showButton)
            {
                if (m_BtnExit.anchoredPosition.y > 0.0f)
                {
                    m_BtnExit.anchoredPosition = Vector3.Lerp(m_BtnExit.anchoredPosition, new Vector3(m_BtnExit.anchoredPosition.x, 0.0f), Time.deltaTime * m_ButtonShowSpd);
                }
                if (m_Timer > m_ButtonShowStep)
                {
                    if (m_BtnResume.anchoredPosition.y > 0.0f)
                    {
                        m_BtnResume.anchoredPosition = Vector3.Lerp(m_BtnResume.anchoredPosition, new Vector3(m_BtnResume.anchoredPosition.x, 0.0f), Time.deltaTime * m_ButtonShowSpd);
                    }
                }
                if (m_Timer > m_ButtonShowStep * 2.0f)
                {
                    if (m_BtnSetting.anchoredPosition.y > 1.0f)
                    {
                        m_BtnSetting.anchoredPosition = Vector3.Lerp(m_BtnSetting.anchoredPosition, new Vector3(m_BtnSetting.anchoredPosition.x, 0.0f), Time.deltaTime * m_ButtonShowSpd);
                    }
                    else
                    {
                        m_showButtonAnimtion = false;
                        m_BtnSetting.GetComponent<Button>().interactable = true;
                        m_BtnResume.GetComponent<Button>().interactable = true;
                        m_BtnExit.GetComponent<Button>().interactable = true;
                    }
                }
            }
            else
            {
                if (m_BtnSetting.anchoredPosition.y < 80.0f)
                {
                    m_BtnSetting.anchoredPosition = Vector3.Lerp(m_BtnSetting.anchoredPosition, new Vector3(m_BtnSetting.anchoredPosition.x, 80.0f), Time.deltaTime * m_ButtonHideSpd);
                }
                if (m_Timer > m_ButtonShowStep)
                {
                    if (m_BtnResume.anchoredPosition.y < 80.0f)
                    {
                        m_BtnResume.anchoredPosition = Vector3.Lerp(m_BtnResume.anchoredPosition, new Vector3(m_BtnResume.anchoredPosition.x, 80.0f), Time.deltaTime * m_ButtonHideSpd);
                    }
                }
                if (m_Timer > m_ButtonShowStep * 2.0f)
                {
                    if (m_BtnExit.anchoredPosition.y < 80.0f)
                    {
                        m_BtnExit.anchoredPosition = Vector3.Lerp(m_BtnExit.anchoredPosition, new Vector3(m_BtnExit.anchoredPosition.x, 80.0f), Time.deltaTime * m_ButtonHideSpd);
                    }
                    else
                    {
                        m_BtnSetting.GetComponent<Button>().interactable = true;
                        m_BtnResume.GetComponent<Button>().interactable = true;
                        m_BtnExit.GetComponent<Button>().interactable = true;
                        m_showButtonAnimtion = false;
                    }
                }
            }
        }

        /// <summary>
        /// Making the item tab non-interactable marks it as active. GetInput and UpdateItemBag both
        /// rely on that. The hidden equipment list loses its selection and the shared item tips
        /// close.
        /// </summary>
        void OnSwitchItemBag(GameObject go, BaseEventData evenData)
        {
            m_ItemTabMark.enabled = false;
            m_EquipBagScrollRect.gameObject.SetActive(false);
            m_ItemBagScrollRect.gameObject.SetActive(true);
            m_BtnItemTab.interactable = false;
            m_BtnEquipTab.interactable = true;
            m_ImgItemTab.gameObject.SetActive(true);
            m_ImgEquipTab.gameObject.SetActive(false);
            m_EquipBagList.CancelSelect();
            Singleton<UIManager>.Instance.GetUI<UIItemTips>().Close();
        }

        void OnPointEnterItemBagTab(GameObject go, BaseEventData evenData)
        {
            m_ItemTabMark.enabled = false;
        }

        /// <summary>
        /// Mirror of OnSwitchItemBag, with the equipment bag made active.
        /// </summary>
        void OnSwitchEquipBag(GameObject go, BaseEventData evenData)
        {
            m_EquipTabMark.enabled = false;
            m_ItemBagScrollRect.gameObject.SetActive(false);
            m_EquipBagScrollRect.gameObject.SetActive(true);
            m_BtnEquipTab.interactable = false;
            m_BtnItemTab.interactable = true;
            m_ImgEquipTab.gameObject.SetActive(true);
            m_ImgItemTab.gameObject.SetActive(false);
            m_ItemBagList.CancelSelect();
            Singleton<UIManager>.Instance.GetUI<UIItemTips>().Close();

        }

        void OnPointEnterEquipBagTab(GameObject go, BaseEventData evenData)
        {
            m_EquipTabMark.enabled = false;
        }

        /// <summary>
        /// Chooses the text by the hovered row's name and lines the tip up with that row's height.
        /// The tip appears 0.2 s later. OnHideStatusTips cancels the pending show, so a quick pass
        /// over a row shows nothing.
        /// </summary>
        void OnShowStatusTips(GameObject go, BaseEventData evenData)
        {
            if (go.name == "Hp")
            {
                m_StatusTips.text = Singleton<TCTextManager>.Instance.GetText(20009);
            }
            else if (go.name == "Sta")
            {
                m_StatusTips.text = Singleton<TCTextManager>.Instance.GetText(20012);
            }
            else if (go.name == "Atk")
            {
                m_StatusTips.text = Singleton<TCTextManager>.Instance.GetText(20006);
            }
            else if (go.name == "Def")
            {
                m_StatusTips.text = Singleton<TCTextManager>.Instance.GetText(20007);
            }
            else if (go.name == "Reg")
            {
                m_StatusTips.text = Singleton<TCTextManager>.Instance.GetText(20008);
            }
            Vector3 pos = m_StatusTips.transform.parent.position;
            pos.y = go.transform.position.y;
            m_StatusTips.transform.parent.position = pos;
            Invoke("ShowStatusTips", 0.2f);
        }

        void ShowStatusTips()
        {
            m_StatusTips.transform.parent.gameObject.SetActive(true);
        }

        void OnHideStatusTips(GameObject go, BaseEventData evenData)
        {
            CancelInvoke("ShowStatusTips");
            m_StatusTips.transform.parent.gameObject.SetActive(false);
        }

        /// <summary>
        /// Ignored while the menu is still sliding, so a half-visible button cannot unload the
        /// level.
        /// </summary>
        void OnExit(GameObject go, BaseEventData evenData)
        {
            if (m_showButtonAnimtion)
                return;
            Singleton<TCChapterManager>.Instance.curChapter.UnloadLevel();
        }

        void OnResume(GameObject go, BaseEventData evenData)
        {
            if (m_showButtonAnimtion)
                return;
            Singleton<TCChapterManager>.Instance.curChapter.ResumeLevel();
        }

        /// <summary>
        /// Opens settings even mid-slide, with no animation check.
        /// </summary>
        void OnSetting(GameObject go, BaseEventData evenData)
        {
            Singleton<UIManager>.Instance.OpenUI<UIVolumnSettingWnd>();
        }

        /// <summary>
        /// Left clicks on an enabled button only. The prompt puts the current reset cost between
        /// two localized texts, and confirming with OK calls ResetAttriubtePoint(true).
        /// </summary>
        void OnResetAttrPoint(GameObject go, BaseEventData evenData)
        {
            PointerEventData pointData = evenData as PointerEventData;

            if (!m_BtnResetAttrPoint.interactable)
            {
                return;
            }
            if (pointData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            int cost = Singleton<TCPlayerManager>.Instance.player.combat.attributePoint.resetMoney;
            UIManager.OpenConfirmWnd(UIConfirmWnd.UIConfirmType.OK_CANCEL, Singleton<TCTextManager>.Instance.GetText(20001) + cost + Singleton<TCTextManager>.Instance.GetText(20002), OnConfirmResetAttrPoint);
        }

        void OnConfirmResetAttrPoint(UIConfirmWnd.UIConfirmReturn returnCode)
        {
            if (returnCode == UIConfirmWnd.UIConfirmReturn.OK)
            {
                Singleton<TCPlayerManager>.Instance.player.combat.ResetAttriubtePoint(true);
            }
        }

        /// <summary>
        /// A release on a disabled button plays the warning sound. Every release cancels the hold
        /// repeat, whatever the button or state.
        /// </summary>
        void OnAddAttackPointUp(GameObject go, BaseEventData evenData)
        {
            if (m_BtnAtkAdd.interactable)
            {
                PointerEventData pointData = evenData as PointerEventData;

                if (pointData.button == PointerEventData.InputButton.Left)
                {
                    AddAtkPoint();
                    m_bAtkDown = false;
                }
            }
            else
            {
                TCPlayerAudioSource.instatnce.WarningAttrPoint();
            }
            CancelInvoke("AddAtkPoint");
        }

        /// <summary>
        /// Spends one point per call. When the last point is spent, PlayerAttrUpdate disables the
        /// button, and the next repeat tick cancels itself here.
        /// </summary>
        void AddAtkPoint()
        {
            if (m_BtnAtkAdd.interactable)
            {
                m_BtnAtkAdd.GetComponent<UIEventListener>().PlayClickSound();
                Singleton<TCPlayerManager>.Instance.player.combat.SetAttributePoint(TCCombatPlayer.AttributePointStruct.AttributePointType.Attack, 1);
            }
            else
            {
                CancelInvoke("AddAtkPoint");
            }
        }

        /// <summary>
        /// Only a left press on an enabled button schedules the repeat, and m_bAtkDown blocks a
        /// second scheduling until release.
        /// </summary>
        void OnAddAttackPointDown(GameObject go, BaseEventData evenData)
        {
            if (m_BtnAtkAdd.interactable && m_bAtkDown==false)
            {
                PointerEventData pointData = evenData as PointerEventData;

                if (pointData.button != PointerEventData.InputButton.Left)
                {
                    return;
                }
                InvokeRepeating("AddAtkPoint", 0.8f, 0.1f);
                m_bAtkDown = true;
            }
        }

        void OnAddDeffendPointUp(GameObject go, BaseEventData evenData)
        {
            if (m_BtnDefAdd.interactable)
            {
                PointerEventData pointData = evenData as PointerEventData;

                if (pointData.button == PointerEventData.InputButton.Left)
                {
                    AddDefPoint();
                    m_bDefDown = false;
                }
            }
            else
            {
                TCPlayerAudioSource.instatnce.WarningAttrPoint();
            }
            CancelInvoke("AddDefPoint");
        }

        /// <summary>
        /// Same as AddAtkPoint for defence, except that a disabled button also plays the warning
        /// sound before the repeat stops.
        /// </summary>
        void AddDefPoint()
        {
            if (m_BtnDefAdd.interactable)
            {
                m_BtnDefAdd.GetComponent<UIEventListener>().PlayClickSound();
                Singleton<TCPlayerManager>.Instance.player.combat.SetAttributePoint(TCCombatPlayer.AttributePointStruct.AttributePointType.Deffend, 1);
            }
            else
            {
                TCPlayerAudioSource.instatnce.WarningAttrPoint();
                CancelInvoke("AddDefPoint");
            }
        }

        void OnAddDeffendPointDown(GameObject go, BaseEventData evenData)
        {
            if (m_BtnDefAdd.interactable && m_bDefDown==false)
            {
                PointerEventData pointData = evenData as PointerEventData;

                if (pointData.button != PointerEventData.InputButton.Left)
                {
                    return;
                }
                InvokeRepeating("AddDefPoint", 0.8f, 0.1f);
                m_bDefDown = true;
            }
        }

        void OnAddRegenPointUp(GameObject go, BaseEventData evenData)
        {
            if (m_BtnRegenAdd.interactable)
            {
                PointerEventData pointData = evenData as PointerEventData;

                if (pointData.button == PointerEventData.InputButton.Left)
                {
                    AddRegPoint();
                    m_bRegDown = false;
                }
            }
            else
            {
                TCPlayerAudioSource.instatnce.WarningAttrPoint();
            }
            CancelInvoke("AddRegPoint");
        }

        /// <summary>
        /// Same as AddDefPoint for regen.
        /// </summary>
        void AddRegPoint()
        {
            if (m_BtnRegenAdd.interactable)
            {
                m_BtnRegenAdd.GetComponent<UIEventListener>().PlayClickSound();
                Singleton<TCPlayerManager>.Instance.player.combat.SetAttributePoint(TCCombatPlayer.AttributePointStruct.AttributePointType.Regen, 1);
            }
            else
            {
                TCPlayerAudioSource.instatnce.WarningAttrPoint();
                CancelInvoke("AddRegPoint");
            }
        }

        void OnAddRegenPointDown(GameObject go, BaseEventData evenData)
        {
            if (m_BtnRegenAdd.interactable && m_bRegDown==false)
            {
                PointerEventData pointData = evenData as PointerEventData;

                if (pointData.button != PointerEventData.InputButton.Left)
                {
                    return;
                }
                InvokeRepeating("AddRegPoint", 0.8f, 0.1f);
                m_bRegDown = true;
            }
        }

        // buff
        public void OnPlayerBuffUpdate(TCBuffInstance buff, TCBuffQueue.BuffOperate ope)
        {
            // Buffs whose config is not visible never reach the icons. Add reuses a slot showing
            // the same buff id, or else the first empty slot, and plays that slot's effect. Update
            // shows the remaining rounds, with the count hidden when the value is negative. Any
            // other operation clears the slot and compacts the rest.
            if (!buff.config.visable)
            {
                return;
            }
            if (ope == TCBuffQueue.BuffOperate.Add)
            {
                UIImageItem image = GetBuffImageByBuffType(buff);
                if (image != null)
                {
                    image.ResetImage();
                    TCBuffQueue.SetBuffImage(ref image, buff);
                    TCEffectPlayer ep = m_PlayerStatus.BuffEffectList[image];
                    ep.Play(1, 3);
                }
                else
                {
                    image = GetEmptyBuffImage();
                    if (image != null)
                    {
                        TCBuffQueue.SetBuffImage(ref image, buff);
                        TCEffectPlayer ep = m_PlayerStatus.BuffEffectList[image];
                        ep.Play(1, 3);
                    }
                    else
                    {
                        Debug.LogError("获取新的Buff Image失败");
                    }
                }
            }
            else if (ope == TCBuffQueue.BuffOperate.Update)
            {
                UIImageItem image = GetBuffImage(buff);
                if (image != null)
                {
                    image.text = buff.leftRound.ToString();
                    if (buff.leftRound < 0)
                    {
                        image.bShowCountNum = false;
                    }
                    else
                    {
                        image.bShowCountNum = true;
                    }
                    
                }
            }
            else
            {
                UIImageItem image = GetBuffImage(buff);
                if (image != null)
                {
                    image.ResetImage();
                    image.bShowCountNum = false;
                    SortBuffImage();
                }
            }
        }

        /// <summary>
        /// Matches by instance identity, so Update and Remove affect only the slot that holds this
        /// exact buff.
        /// </summary>
        UIImageItem GetBuffImage(TCBuffInstance buff)
        {
            if (buff != null)
            {
                foreach (UIImageItem item in m_PlayerStatus.BuffList)
                {
                    if (item.datas == buff)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Matches by config id, so a new instance of a buff already shown replaces it in the same
        /// slot.
        /// </summary>
        UIImageItem GetBuffImageByBuffType(TCBuffInstance buff)
        {
            if (buff != null)
            {
                foreach (UIImageItem item in m_PlayerStatus.BuffList)
                {
                    if (item.datas != null && (item.datas as TCBuffInstance).config.id == buff.config.id)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first slot without data, or null when all seven are full.
        /// </summary>
        UIImageItem GetEmptyBuffImage()
        {
            foreach (UIImageItem item in m_PlayerStatus.BuffList)
            {
                if (item.datas == null)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Counts the slots that currently hold a buff.
        /// </summary>
        public int GetBuffCount()
        {
            int ret = 0;
            foreach (UIImageItem item in m_PlayerStatus.BuffList)
            {
                if (item.datas != null)
                {
                    ++ret;
                }
            }
            return ret;
        }

        /// <summary>
        /// Collects the remaining buffs in slot order, clears every slot, then refills from the
        /// start. Slots holding A, empty, C become A, C, empty. Slot effects are not replayed.
        /// </summary>
        void SortBuffImage()
        {
            List<TCBuffInstance> buffList = new List<TCBuffInstance>();
            foreach (UIImageItem item in m_PlayerStatus.BuffList)
            {
                if (item.datas != null && (item.datas is TCBuffInstance))
                {
                    buffList.Add(item.datas as TCBuffInstance);
                }
                item.ResetImage();
            }
            foreach (TCBuffInstance buff in buffList)
            {
                UIImageItem image = GetEmptyBuffImage();
                TCBuffQueue.SetBuffImage(ref image, buff);
            }
        }

        /// <summary>
        /// Holds the controls of the portrait and equipment panel, filled in by afterCreate.
        /// </summary>
        public class PlayerInfo
        {
            public Text         Gold;           //金币
            public Text         Level;          //等级

            public Image        Icon;           //人物Icon
            public Image        awaryFromFight;
            public Image        deathRegen;

            public UIImageItem  Weapon;         //武器
            public UIImageItem  Armor;          //盔甲
            public UIImageItem  Shoes;          //鞋子
            public UIImageItem  Jewelry;        //首饰

            public TCEffectPlayer       LevelEffect;
            public TCEffectPlayer       GoldEffect;
        }

        /// <summary>
        /// Holds the controls of the status panel, filled in by afterCreate.
        /// </summary>
        public class PlayerStatus
        {
            public Text         AttrPoint;      //属性点

            public UIPropressBar Exp;           //EXP
            public UIPropressBar Hp;            //HP
            public UIPropressBar Sta;           //Sta
            public UIPropressBar Atk;           
            public UIPropressBar Def;
            public UIPropressBar Regen;

            public List<UIImageItem>    BuffList;       //7个Buff Icon
            public TCEffectPlayer       HpEffect;
            public TCEffectPlayer       StaEffect;
            public TCEffectPlayer       AttrPointEffect;

            /// <summary>
            /// Filled with one entry per buff slot, keyed by that slot's UIImageItem.
            /// </summary>
            public Dictionary<UIImageItem, TCEffectPlayer> BuffEffectList;
        }
    }
}
