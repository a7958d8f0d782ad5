/*
 * A Unity UI slot that shows an item icon with child overlays for a hotkey badge, a quality badge,
 * a new-item mark, a count label and a gray mask. It handles clicks, delayed hover tips, a
 * keyboard hotkey and dragging items between slots. Awake finds or builds the child images, and
 * the properties then restyle them. Every slot shares one static drag record: OnDrag on the source
 * slot creates it, OnPointerEnter and OnPointerExit on other slots set its target, and OnPointerUp
 * on the source sells, drops, swaps or places the item through TCItemQueue before destroying the
 * record. Assigning datas refreshes any open tip and also clears the shared drag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.UI
{
	public class UIImageItem : Image, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler
	{
		/// <summary>
		/// State of the one drag in progress. It is stored in the static m_dragImageData from the
		/// first drag frame until the drag is released or cleared.
		/// </summary>
		public class ImageItemDragData
		{
			public enum DataType{
				Item,//物品
				Equip,//装备
				Other,
			}

			/// <summary>
			/// from is the slot the drag started on. dragImage is the floating copy placed under
			/// uiRoot. target is the slot under the pointer, set on enter and cleared on exit.
			/// dataType is chosen when the drag starts.
			/// </summary>
			public UIImageItem from;
			public Image dragImage;
			public UIImageItem target;
			public DataType dataType;
			/// <summary>
			/// When this is non-null and dataType is Equip, release tries a sale instead of a drop
			/// or a move. Nothing in this file assigns it.
			/// </summary>
			public TCCellStore store;
		}

		#region define
		public delegate void ClickDelegate(UIImageItem item, PointerEventData evenData);
		public delegate void OnHotKeyDelegate(UIImageItem item);
		public delegate void OnPointEnterDelegate(UIImageItem item);
		public delegate void OnPointExitDelegate(UIImageItem item);
		#endregion

		#region message
		public ClickDelegate onClickMsg;
		public OnPointEnterDelegate onPointEnter;
		public OnPointExitDelegate onPointExit;
		/// <summary>
		/// Set only through RegisterHotkey, and only when the key is not None.
		/// </summary>
		protected OnHotKeyDelegate onHotkey;

		/// <summary>
		/// When true, hovering selects the slot on enter and deselects it on exit.
		/// </summary>
		public bool autoSelect = false;//自动选中
		/// <summary>
		/// Delay in seconds before ShowTips runs after the pointer enters.
		/// </summary>
		public float showTipsTime = 0.15f;
		public bool canDrag = true;

		public UIWindow tipsWnd;
		/// <summary>
		/// Set true when ShowTips runs and false on pointer exit. OnItemDatasUpdate reads it to
		/// refresh or close an open tip when the data changes.
		/// </summary>
		protected bool m_tipsVisable = false;
        #endregion
        #region 流程相关
        /// <summary>
        /// CheckCanDock rejects incoming items whose config type differs from this, unless it is
        /// All. Placement on an empty slot also maps it to an equipment position.
        /// </summary>
        public TCItemCommon.ItemType itemTypeLimite = TCItemCommon.ItemType.All;//可放置类型

        private Text m_Text;
		private Image m_HotKeyImage;
		private Image m_Item;
		private Image m_ItemQuatily;
		private Image m_ItemMark;
		private Image m_ItemMask;

		/// <summary>
		/// Swapped in by the select setter. A null sprite makes the slot background fully
		/// transparent.
		/// </summary>
		public Sprite BgSprite;
		public Sprite SelSprite;
        #endregion
        #region 技能流程相关
        public int index;
        #endregion
        /// <summary>
        /// Gates OnDrag, so a drag starts only after a pointer-down on this slot. It is cleared on
        /// pointer up, on a focus change and in OnEnable.
        /// </summary>
        protected bool m_IsPointDown = false;

		protected bool 	m_select = false;
		protected TCItemCommon.EquipQuality m_Quality = TCItemCommon.EquipQuality.None;
		protected bool 	m_bMark = false;
		protected KeyCode m_HotKey = KeyCode.None;
		private int m_countNum;
		/// <summary>
		/// Usually a TCItemInstance. Other types become DataType.Other in drags and never pass a
		/// typed CheckCanDock.
		/// </summary>
		protected object m_datas = null;//对应的数据

		protected TCButtonAudioSource m_AudioSource;

		/// <summary>
		/// Static, so a drag started on one slot is visible to, and can be cleared by, every other
		/// slot.
		/// </summary>
		protected static ImageItemDragData m_dragImageData = null;
		public static ImageItemDragData dragImageData
		{
			get { return m_dragImageData;}
		}

		#region properity
		public string text{
			get {return m_Text.text;}
			set {
				m_Text.text = value;
				// The count label shows for any value except "0" or "1". For example, "5" shows it
				// and "1" hides it.
				if (value != "0" && value != "1")
				{
					bShowCountNum = true;
				}
				else
				{
					bShowCountNum = false;
				}
			}
		}
		public Image Item
		{
			get{ return m_Item;}
		}

		public Image itemQuatily
		{
			get{ return m_ItemQuatily;}
		}
		
		//选中
		public bool select
		{
			// A null sprite yields a zero-alpha color, so an empty slot draws nothing.
			set{ 
				m_select = value;
				if (value)
				{
                    sprite = SelSprite;
				}
				else
				{
                    sprite = BgSprite;
				}
				
				if (sprite == null)
				{
					color = new Color(0, 0, 0, 0);
				}
				else
				{
					color = Color.white;
				}
			}
			get{return m_select;}
		}

		public TCItemCommon.EquipQuality quality
		{
			get{return m_Quality;}
			set{
                // The icon manager supplies the badge for the quality. If it returns none, the
                // badge is made transparent instead of shown blank white.
                m_ItemQuatily.sprite = Singleton<TCIconManager>.Instance.CreateItemQualitySprite(value);
				m_Quality = value;
				
				if (m_ItemQuatily.sprite == null)
				{
					m_ItemQuatily.color = new Color(0, 0, 0, 0);
				}
				else
				{
					m_ItemQuatily.color = Color.white;
				}
			}
		}

		public bool mark
		{
			get{return m_bMark;}
			set{
				if (value)
				{
					// The mark sprite is created lazily once. Turning the mark off hides it with
					// zero alpha and keeps the sprite.
					if (m_ItemMark.sprite == null)
					{
						m_ItemMark.sprite = Singleton<TCIconManager>.Instance.CreateNewItemMarkSprite();
					}
					m_ItemMark.color = Color.white;
				}
				else
				{
					m_ItemMark.color = new Color(0, 0, 0, 0);
				}
				
				m_bMark = value;
			}
		}

		public KeyCode hotKey
		{
			get{return m_HotKey;}
			set
			{
                // The badge is enabled only if the manager has a sprite for the key. Update
                // requires the badge to be enabled, so a key without a sprite never fires.
                Sprite sp = Singleton<TCIconManager>.Instance.CreateHotKeySprite(value);
				m_HotKey = value;
				
				if (sp != null)
				{
					m_HotKeyImage.enabled = true;
					m_HotKeyImage.sprite = sp;
				}
				else
				{
					m_HotKeyImage.sprite = null;
					m_HotKeyImage.enabled = false;
				}
			}
		}
		
		public virtual float width
		{
			get{return rectTransform.rect.width;}
		}

		public virtual float height
		{
			get{return rectTransform.rect.height;}
		}

		public int countNum
		{
			get{return m_countNum;}
			set{
				m_countNum = value;
				// Writes the label directly, bypassing the text setter, so the label's visibility
				// is not recomputed.
				m_Text.text = m_countNum.ToString();
			}
		}


		public bool bShowCountNum
		{
			// Visibility is simply the Text component's enabled flag.
			set{m_Text.enabled = value;}
			get{return m_Text.enabled;}
		}

		public object datas
		{
			set{
				// OnItemDatasUpdate runs before DestroyDragImage. Because the drag record is
				// static, setting data on any slot ends whatever drag is in progress.
				object oldData = m_datas;
				m_datas = value;
				OnItemDatasUpdate (oldData);

				DestroyDragImage();
			}
			get{ return m_datas;}
		}
        #endregion
        public void CopyData(UIImageItem other)
		{
			if (other != null)
			{
				// Copies the data, icon and label from the other slot and leaves the other slot
				// unchanged. The label is written directly, so its visibility stays as it was.
				datas = other.datas;

				SetImage(m_Item, other.Item.sprite);
				m_Text.text = other.text;
			}
		}

        /// <summary>
        /// 检查是否能放置目标itmeUI
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
		public bool CheckCanDock(UIImageItem target)
		{
            // The argument is the item being placed, and callers pass the drag source. For
            // example, a Weapon-limited slot given a Clothes item returns false. An item with null
            // or non-item data fails any slot with a limit other than All.
            TCItemInstance data = target.datas as TCItemInstance;
			if (itemTypeLimite != TCItemCommon.ItemType.All && ( data == null || data.config.type != itemTypeLimite))
			{
				return false;
			}
			return true;
		}

		public void ExchangeData(UIImageItem other )
		{
			if(other != null)
			{
				// Captures this slot's data, label and sprite before they are overwritten. This
				// side writes m_Text directly, while the other side goes through the text setter,
				// so only the other slot's count visibility is recomputed.
				object temp = datas;
				string temp2 = m_Text.text;
				Sprite sp = m_Item.sprite;
				
				datas =other.datas;
				m_Text.text = other.text;
				
				SetImage(m_Item, other.Item.sprite);
				
				other.datas = temp;
				other.text = temp2;

				other.SetImage(other.Item, sp);
			}
		}

		public bool SetItemIcon(Sprite sp, bool strech = false)
		{
			if (sp != null)
			{
				if (strech)
				{
					// strech resizes the whole slot to the sprite's pixel size, not just the icon.
					rectTransform.sizeDelta = new Vector2(sp.rect.width, sp.rect.height);
				}
				
				m_Item.sprite = sp;
				m_Item.color = new Color(255, 255, 255, 255);
				return true;
			}
			
			// On a null sprite the icon is hidden by alpha and the old sprite stays assigned. The
			// method returns false.
			m_Item.color = new Color(0, 0, 0, 0);
			
			return false;
		}
        /// <summary>
        /// 置灰处理
        /// </summary>
        /// <param name="b"></param>
        public void SetGray(bool b)
        {
            // Shows or hides the gray mask overlay built in Awake.
            m_ItemMask.enabled = b;
        }

        private void SetImage(Image img, Sprite sp)
		{
			if (img != null)
			{
				img.sprite = sp;
				img.color = Color.white; 
				if (sp == null)
				{
					// A null sprite ends up transparent white, so a later color change alone will
					// not show a stale image.
					ResetImage(img);
				}
			}
		}

		private void ResetImage(Image img)
		{
			img.sprite = null;
			img.color = new Color(1, 1, 1, 0);
		}

		//重置item
		public void ResetImage()
		{
			// Clears every visual layer. datas is set to null last, which closes a visible tip and
			// clears the shared drag. The hotkey and the gray mask are left as they are.
			select = false;
			
			m_Item.sprite = null;
			m_Item.color = new Color(0, 0, 0, 0);
			
			quality = TCItemCommon.EquipQuality.None;
			mark = false;
			
			m_Text.text = string.Empty;
			
			datas = null;
		}

		public void SetSize(Vector2 size)
		{
			rectTransform.sizeDelta = size;
			
			// The icon and mask are inset by 8 in total. For example, an 80x80 slot gives a 72x72
			// icon. Awake uses an inset of 10.
			float width = size.x - 8;
			float height = size.y - 8;

			m_Item.rectTransform.sizeDelta = new Vector2(width, height); 
			m_ItemMask.rectTransform.sizeDelta = m_Item.rectTransform.sizeDelta;
		}

		void OnApplicationFocus()
		{
			// Any focus change cancels the pointer-down state and the shared drag, so a floating
			// image cannot outlive the focus change.
			m_IsPointDown = false;
			if (dragImageData != null)
			{
				DestroyDragImage();
			}
		}

        protected override void OnEnable()
		{
			// Resets the press and drag state each time the slot is re-enabled.
			m_IsPointDown = false;
			DestroyDragImage();

			base.OnEnable();
		}

        #region 初始化
        protected override void Awake()
		{
			Vector2 rect = rectTransform.sizeDelta;
			// Inner size for the icon and mask. For example, a 100x100 slot gives 90x90.
			float width = rect.x - 10;
			float height = rect.y - 10;
			
			// Each overlay below reuses an existing child with the expected name, or creates one
			// parented without keeping world position.
			m_AudioSource = new TCButtonAudioSource(gameObject);

			//createHotKeyImg
			if (transform.FindChild("HotKey") == null)
			{
				GameObject obj = new GameObject();
				obj.name = "HotKey";
				m_HotKeyImage = obj.AddComponent<Image>();
                obj.transform.SetParent(transform, false);
			}
			else
			{
				m_HotKeyImage = transform.FindChild("HotKey").GetComponent<Image>();
			}
            m_HotKeyImage.rectTransform.sizeDelta = new Vector2(60, 60);
            // Overlays ignore raycasts so pointer events land on the slot itself.
            m_HotKeyImage.raycastTarget = false;
			m_HotKeyImage.enabled = false;

			//createImg
			if (transform.FindChild("Item") == null)
			{
				GameObject obj2 = new GameObject();
				obj2.name = "Item";
				m_Item = obj2.AddComponent<Image>();
                m_Item.color = new Color(0, 0, 0, 0);
                obj2.transform.SetParent(transform, false);
			}
			else
			{
				m_Item = transform.FindChild("Item").GetComponent<Image>();
			}
			
			m_Item.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
			m_Item.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
			m_Item.rectTransform.anchoredPosition = new Vector2(0, 0);
            m_Item.rectTransform.sizeDelta = new Vector2(width, height);
            m_Item.raycastTarget = false;
			//quality
			if (transform.FindChild("ItemQuality") == null)
			{
				GameObject obj4 = new GameObject();
				obj4.name = "ItemQuality";
				m_ItemQuatily = obj4.AddComponent<Image>();
                m_ItemQuatily.color = new Color(0, 0, 0, 0);
                obj4.transform.SetParent(transform, false);
			}
			else
			{
				m_ItemQuatily = transform.FindChild("ItemQuality").GetComponent<Image>();
			}
			
			// The quality badge is anchored and pivoted at the bottom-left corner, 30x30 and
			// offset 5 inward.
			m_ItemQuatily.rectTransform.anchorMin = new Vector2();
			m_ItemQuatily.rectTransform.anchorMax = new Vector2();
			m_ItemQuatily.rectTransform.pivot = new Vector2();
			m_ItemQuatily.rectTransform.anchoredPosition = new Vector2(5, 5);
			m_ItemQuatily.rectTransform.sizeDelta = new Vector2(30, 30);
			m_ItemQuatily.raycastTarget = false;
			//mark
			if (transform.FindChild("Mark") == null)
			{
				GameObject obj3 = new GameObject();
				obj3.name = "Mark";
				m_ItemMark = obj3.AddComponent<Image>();
                m_ItemMark.color = new Color(0, 0, 0, 0);
                obj3.transform.SetParent(transform, false);
			}
			else
			{
				m_ItemMark = transform.FindChild("Mark").GetComponent<Image>();
			}
			
			// The mark sits at the top-right corner, 15x15 and offset 5 inward.
			m_ItemMark.rectTransform.anchorMin = new Vector2(1, 1);
			m_ItemMark.rectTransform.anchorMax = new Vector2(1, 1);
			m_ItemMark.rectTransform.pivot = new Vector2(1, 1);
			m_ItemMark.rectTransform.anchoredPosition = new Vector2(-5, -5);
			m_ItemMark.rectTransform.sizeDelta = new Vector2(15, 15);
			m_ItemMark.raycastTarget = false;

			//text
			if (transform.FindChild("Text") == null)
			{
				GameObject obj1 = new GameObject();
				obj1.name = "Text";
				m_Text = obj1.AddComponent<Text>();
                m_Text.color = Color.black;
                m_Text.text = "0";
                obj1.transform.SetParent(transform, false);
			}
			else
			{
				m_Text = transform.FindChild("Text").GetComponent<Text>();
			}
			
			// The count label sits at the bottom-right corner and is restyled even when it is
			// reused.
			m_Text.rectTransform.anchorMin = new Vector2(1, 0);
			m_Text.rectTransform.anchorMax = new Vector2(1, 0);
			m_Text.rectTransform.pivot = new Vector2(1, 0);
			m_Text.rectTransform.sizeDelta = new Vector2(30, 20);
			m_Text.rectTransform.anchoredPosition = new Vector2(-10, 10);
			m_Text.font = Font.CreateDynamicFontFromOSFont("Arial", 30);
			m_Text.fontSize = 26;
			m_Text.fontStyle = FontStyle.Bold;
			m_Text.alignment = TextAnchor.MiddleCenter;
			m_Text.color = Color.white;

			// Sizes the label to its preferred text size, which overrides the 30x20 set above.
			ContentSizeFitter fitter = m_Text.gameObject.AddComponent<ContentSizeFitter>();
			fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
			fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

			//mask
			if (transform.FindChild("Mask") == null)
			{
				GameObject obj5 = new GameObject();
				obj5.name = "Mask";
				m_ItemMask = obj5.AddComponent<Image>();
				obj5.transform.SetParent(transform, false);
			}
			else
			{
				m_ItemMask = transform.FindChild("Mask").GetComponent<Image>();
			}
            
			// The mask sprite always comes from the icon manager. The mask starts disabled until
			// SetGray turns it on.
			m_ItemMask.sprite = Singleton<TCIconManager>.Instance.CreateItemMaskSprite();
           
			m_ItemMask.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
			m_ItemMask.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
			m_ItemMask.rectTransform.anchoredPosition = new Vector2(0, 0);
			m_ItemMask.rectTransform.sizeDelta = new Vector2(width, height);
            m_ItemMask.raycastTarget = false;
			m_ItemMask.enabled = false;
			

			// Applies BgSprite and its transparency rule before the base Awake runs.
			select = false;

			base.Awake();
		}
        #endregion
        void Update() 
		{     
			// Fires only when a hotkey is set, its badge is shown, the key went down this frame
			// and a handler exists. The model and loading UIs must also be hidden and no item use
			// may be in progress.
			if (m_HotKey != KeyCode.None && m_HotKeyImage.enabled && Input.GetKeyDown(hotKey))
			{   
				if (onHotkey != null 
					&& !Singleton<UIManager>.Instance.modelParent.isShow 
					&& !Singleton<UIManager>.Instance.uiLoading.isShow)
				{
					if (!Singleton<TCItemQueue>.Instance.IsUsingItem)
					{
						m_AudioSource.Play();
                        onHotkey(this);
                    }
				}
			}
		}
        #region Item快捷键相关
        public void RegisterHotkey(KeyCode key, OnHotKeyDelegate handle)
		{
			// With KeyCode.None the previous handler is kept, but Update ignores the slot because
			// the key is None.
			hotKey = key;
			if (hotKey != KeyCode.None)
			{
				onHotkey = handle;
			}
		}

		public void UnregisterHotkey()
		{
			hotKey = KeyCode.None;
			onHotkey = null;
		}
        #endregion
        private void OnItemDatasUpdate (object oldData)
		{
			// Closes the tip when the data is cleared and reopens it with the new data when the
			// data is replaced. m_tipsVisable is left unchanged here.
			if (m_tipsVisable && datas == null)
			{
				tipsWnd.Close();
			}

			if (m_tipsVisable && tipsWnd != null
				&& datas != null)
			{
				ShowTips();
			}
		}

		private void DestroyDragImage()
		{
			if (dragImageData != null)
			{
				// Destroys the floating image, clears the shared record and tells the cursor
				// manager the drag ended.
				Destroy(m_dragImageData.dragImage.gameObject);
				m_dragImageData = null;
				Singleton<TCCursorManager>.Instance.OnEndDrap();
			}
		}
        /// <summary>
        /// 拖拽流程
        /// </summary>
        /// <param name="eventData"></param>
        public void OnDrag(PointerEventData eventData)
		{
			// A drag needs the left button, dragging to be allowed, data in the slot and a prior
			// pointer-down here.
			if (eventData.button == PointerEventData.InputButton.Left
				&& canDrag
				&& datas != null && m_IsPointDown)
			{
				if (dragImageData == null)
				{
					// 开始拖动
					m_dragImageData = new ImageItemDragData();
					m_dragImageData.from = this;

					TCItemInstance ins = datas as TCItemInstance;
                    if (ins != null)
                    {
                        //物品类型
                        if (ins.config.IsEquip)
                            dragImageData.dataType = ImageItemDragData.DataType.Equip;
                        else
                            dragImageData.dataType = ImageItemDragData.DataType.Item;
                    }
                    else
                    {
                        dragImageData.dataType = ImageItemDragData.DataType.Other;
                    }
                    //生成拖拽物
                    GameObject dragObj = new GameObject();
					dragObj.name = name + "_DragImage";
					m_dragImageData.dragImage = dragObj.AddComponent<Image>();
                    m_dragImageData.dragImage.raycastTarget = false;
					m_dragImageData.dragImage.rectTransform.sizeDelta = new Vector2(m_Item.rectTransform.rect.width, m_Item.rectTransform.rect.height);

					m_dragImageData.dragImage.sprite = m_Item.sprite;

					// Parenting under uiRoot keeps the image above the slot grid. The true
					// argument keeps its world position.
					m_dragImageData.dragImage.transform.SetParent(Singleton<UIManager>.Instance.uiRoot.transform, true);
					m_dragImageData.dragImage.GetComponent<RectTransform>().pivot.Set(0.0f, 0.0f);

					Singleton<TCCursorManager>.Instance.OnDragItem();
				}
				
				if (m_dragImageData != null)
				{
					// 移动中
					m_dragImageData.dragImage.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				}
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			m_IsPointDown = true;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			// The EventSystem sends pointer-up to the object that received pointer-down, so the
			// source slot resolves the drop. The branches below are tried in order and only the
			// first match runs.
			m_IsPointDown = false;
            #region 结束拖拽流程
            if (dragImageData != null && canDrag)
			{
				// 停止拖动
				TCItemInstance ins = dragImageData.from.datas as TCItemInstance;
				UIMain main = Singleton<UIManager>.Instance.GetUI<UIMain>();
                //丢弃物品
                if (dragImageData.dataType == ImageItemDragData.DataType.Equip && dragImageData.store != null)
				{
					// A dragged equip with a store set is sold, and on success it is also dropped
					// from its current position.
					if (ins != null && dragImageData.store.store.Sell(ins))
                    {
                            Singleton<TCItemQueue>.Instance.DropItem(ins, ins.count, ins.position); 
                    }
				}
				else if (ins != null && !main.bPointEnter)
                {
                    Singleton<TCItemQueue>.Instance.DropItem(ins, ins.count, ins.position);//丢弃物品
                }
                //交换物品
                else if (dragImageData.target != null && dragImageData.from != dragImageData.target)
				{
                    //是否交换物品
					if (dragImageData.target.datas != null || dragImageData.target.Item.sprite != null)
					{
                        // A swap needs each slot to accept the other's item.
                        if (dragImageData.target.CheckCanDock(dragImageData.from) && dragImageData.from.CheckCanDock(dragImageData.target))
						{
							TCItemInstance fromIns = dragImageData.from.datas as TCItemInstance;
							TCItemInstance targetIns = dragImageData.target.datas as TCItemInstance;
							Singleton<TCItemQueue>.Instance.ItemExchangePosition(fromIns, targetIns);
							m_AudioSource.Play();
						}
						else
						{
							Debug.LogError("不能放置");
						}
					}
                    //放置一个格子
					else
					{
                        // An empty target checks only that it accepts the source item.
                        if (dragImageData.target.CheckCanDock(dragImageData.from))
						{
							TCItemInstance fromIns = dragImageData.from.datas as TCItemInstance;
							TCItemQueue.ItemPosition pos = TCItemQueue.ItemPosition.All;
							// For example, a Clothes slot maps to Armor. Any unlisted limit,
							// including All, maps to Bag.
							switch (dragImageData.target.itemTypeLimite)
							{
								case TCItemCommon.ItemType.Weapon:
									{
										pos = TCItemQueue.ItemPosition.Weapon;
									}
									break;
								
								case TCItemCommon.ItemType.Clothes:
									{
										pos = TCItemQueue.ItemPosition.Armor;
									}
									break;
								
								case TCItemCommon.ItemType.Jewelry:
									{
										pos = TCItemQueue.ItemPosition.Jewelry;
									}
									break;
								
								case TCItemCommon.ItemType.Shoe:
									{
										pos = TCItemQueue.ItemPosition.Shoe;
									}
									break;
								
								default:
									{
										pos = TCItemQueue.ItemPosition.Bag;
									}
									break;
							}

							Singleton<TCItemQueue>.Instance.ChangeItemPosition(fromIns, pos, dragImageData.target);
							m_AudioSource.Play();
						}
					}
				}
				
				// Runs after every branch, so the drag ends even when nothing was moved.
				DestroyDragImage();
				Singleton<TCCursorManager>.Instance.OnEndDrap();
			}
            #endregion
        }
        #region 鼠标交互相关
        public void OnPointerEnter(PointerEventData eventData)
		{
			if (dragImageData != null)
			{
				// While dragging, the slot under the pointer becomes the drop target.
				dragImageData.target = this;
			}

			if (onPointEnter != null)
			{
				onPointEnter(this);
			}
			
			if (datas != null && tipsWnd != null)
			{
				// The tip opens after showTipsTime unless pointer exit cancels it first.
				Invoke("ShowTips", showTipsTime);
			}

			if (autoSelect)
			{
				select = true;
			}
		}
		
		public void OnPointerExit(PointerEventData eventData)
		{
			m_tipsVisable = false;
			
			if (dragImageData != null)
			{
				dragImageData.target = null;
			}
			
			if (onPointExit != null)
			{
				onPointExit(this);
			}
			
			if (datas != null && tipsWnd != null)
			{
				CancelInvoke("ShowTips");
				// Pending tips are cancelled and the close runs through Invoke with zero delay.
				Invoke("CloseTips", 0.0f);
			}

			if (autoSelect)
			{
				select = false;
			}
		}

		private void ShowTips()
		{
			m_tipsVisable = true;

			Vector3 v = transform.position;
            // Shifts the tip half the slot width to the right of the slot's position.
            v.x += (width * 0.5f);

			tipsWnd.Open(datas, v);
		}
		
		private void CloseTips()
		{
			tipsWnd.Close();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (datas != null)
			{
				// The click sound plays only when there is data, but the click handler is called
				// either way.
				m_AudioSource.Play();
			}
			
			if (onClickMsg != null)
			{
				onClickMsg(this, eventData);
			}
		}
        #endregion
    }
}
