/*
 * Manages a grid of image items laid out as rows and columns inside this window, with optional
 * vertical scrolling. SetImageItemList must be called first: it stores the layout and callbacks,
 * sizes the window, marks the list ready and creates rowMax * columnMax items through AddItem.
 * Each item's click, pointer-enter and pointer-exit events are routed back through this list. The
 * list applies single or multiple selection, hands a shared tips time to the item, and then calls
 * the caller's callbacks. Pointer enter and exit on the whole window drive both that tips time and
 * mouse-wheel scrolling in Update.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

namespace Game.UI
{
	/// <summary>
	/// UIImageItemList 图片列表
	/// </summary>
	public class UIImageItemList : UIWindow 
	{
        public delegate void ClickDelegate(UIImageItem item, PointerEventData evenData);
        public delegate void PointEnterDelegate(UIImageItem item);
        /// <summary>
        /// 条目控件
        /// </summary>
        private List<UIImageItem> m_ItemList = new List<UIImageItem>();

        /// <summary>
        /// 点击消息函数
        /// </summary>
        private ClickDelegate m_onClickMsg;
        /// <summary>
        /// Optional callbacks, called after OnPointEnterItem or OnPointExitItem has copied the
        /// shared tips time onto the item; either may be null.
        /// </summary>
        private PointEnterDelegate m_onPointEnterItem;
        private PointEnterDelegate m_onPointExitItem;

        /// <summary>
        /// 多选模式
        /// </summary>
        protected bool m_multipleSelModle;

        /// <summary>
        /// 宽
        /// </summary>
        public int m_itemWidth = 32;
        /// <summary>
        /// 高
        /// </summary>
        public int m_itemHeight = 32;

		/// <summary>
		/// 行最大
		/// </summary>
		protected int m_rowMax;
		/// <summary>
		/// 列最大
		/// </summary>
		protected int m_columnMax;
		/// <summary>
		/// 行步进
		/// </summary>
		protected int m_rowStep;
		/// <summary>
		/// 列步进
		/// </summary>
		protected int m_columnStep;

        /// <summary>
        /// Set only by SetImageItemList; AddItem throws until it is true, and Update does not
        /// scroll while it is false.
        /// </summary>
        private bool m_bReady = false;

        /// <summary>
        /// The first created item's own showTipsTime is kept as the origin. The current value is 0
        /// while the pointer is over the list and is restored to the origin when the pointer
        /// leaves.
        /// </summary>
        protected float m_OriginItemShowTime;
        protected float m_CurItemTipsShowTime;
        /// <summary>
        /// Set and cleared by the window-level enter and exit handlers; Update scrolls only while
        /// it is true.
        /// </summary>
        protected bool m_MouseEnter = false;
        private ScrollRect m_ScrollRect;
        /// <summary>
        /// item列表
        /// </summary>
        public UIImageItem[] imgItemArrary
        {
            get
            {
                return m_ItemList.ToArray();
            }
        }
		/// <summary>
		/// 开关多选模式
		/// </summary>
        public bool multipleSelModle
        {
            get
            {
                return m_multipleSelModle;
            }
            set
            {
                // Only a change from multiple to single selection clears selections. Turning
                // multiple mode on keeps whatever is already selected.
                if (m_multipleSelModle && !value)
                {
                    //当从多选切换到单选时，默认取消多选选择
                    cancelSelectAll();
                }
                m_multipleSelModle = value;
            }
        }

        public int itemCount
        {
            get
            {
                return m_ItemList.Count;
            }
        }

		public int itemCountMax
		{
			get
			{
				// For example, 3 rows of 4 columns gives 12. This is also the number of items
				// SetImageItemList creates.
				return rowMax * columnMax;
			}
		}

        public bool hasTemItem
        {
            get
            {
                // True only when the list holds more items than the grid has cells.
                return itemCount > itemCountMax;
            }
        }
		
		/// <summary>
		/// 行最大
		/// </summary>
		public int rowMax
		{
			get
			{
				return m_rowMax;
			}
		}

		/// <summary>
		/// 列最大
		/// </summary>
		public int columnMax
		{
			get
			{
				return m_columnMax;
			}
		}

		/// <summary>
		/// 行步进
		/// </summary>
		public int rowStep
		{
			get
			{
				return m_rowStep;
			}
		}

		/// <summary>
		/// 列步进
		/// </summary>
		public int columnStep
		{
			get
			{
				return m_columnStep;
			}
		}

        protected override void regWndFunction()
        {
            // These are registered on the list's own GameObject, so they track the pointer over
            // the whole grid rather than over one item.
            _registerEvent(UIEventProcess.UIEvent.PointerEnter, this.gameObject, OnShowItemTips);
            _registerEvent(UIEventProcess.UIEvent.PointerExit, this.gameObject, OnHideItemTips);
        }

        protected override bool _initialize()
        {
            // Goes through the setter, but the field already starts false, so cancelSelectAll is
            // not reached here.
            multipleSelModle = false;
            return base._initialize();
        }
		/// <summary>
		/// 设置图片列表参数
		/// </summary>
		/// <param name="itemHeight">Item height.</param>
		/// <param name="itemWidth">Item width.</param>
		/// <param name="rowMax">Row max.</param>
		/// <param name="columnMax">Column max.</param>
		/// <param name="processFun">Process fun.</param>
		/// <param name="sp">Sp.</param>
		/// <param name="rowStep">Row step.</param>
		/// <param name="colStep">Col step.</param>
		public bool SetImageItemList(int itemHeight, int itemWidth, int rowMax, int columnMax, ClickDelegate processFun, Sprite sp, Sprite selSp, int rowStep = 10, int colStep = 10, PointEnterDelegate onPointEnterItem = null, PointEnterDelegate onPointExitItem = null, ScrollRect scrollRect = null)
		{
            // Must be set before the creation loop below, because AddItem throws while m_bReady is
            // false.
            m_bReady = true;
            m_ScrollRect = scrollRect;
            m_itemWidth = itemWidth;
            m_itemHeight = itemHeight;
			m_rowMax = rowMax;
			m_columnMax = columnMax;
			m_rowStep = rowStep;
			m_columnStep = colStep;
            m_onClickMsg = processFun;
            m_onPointEnterItem = onPointEnterItem;
            m_onPointExitItem = onPointExitItem;

            // Each cell takes item size plus one step. For example, 4 columns of width 32 with
            // step 10 give 4 * 32 + 4 * 10 = 168, which equals the right edge of the last column
            // in setPosition.
            float _width = itemWidth * columnMax + colStep * columnMax;
            float _height = itemHeight * rowMax + rowStep * rowMax;

            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _width);
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _height);

            // scrollRect is optional; when given, it starts scrolled to the top.
            if (m_ScrollRect != null)
            {
                m_ScrollRect.normalizedPosition = new Vector2(0, 1.0f);
            }

            // One tips window is looked up once and shared by every created item.
            UIItemTips tipsWnd = Singleton<UIManager>.Instance.GetUI<UIItemTips>();

            //创建item
            for (int i = 0; i < rowMax * columnMax; ++i)
            {
                // AddItem names, sizes and places the item from its index, so items fill row by
                // row.
                var item = AddItem();
                item.autoSelect = true;
                item.bShowCountNum = false;
                item.BgSprite = sp;
                item.SelSprite = selSp;
                item.select = false;
                item.tipsWnd = tipsWnd;
                if (i == 0)
                {
                    //根据创建的第一个item来决定提示信息显示的显示时间，所有ImageList里面创建出来的Item使用了一个统一的显示时间
                    m_CurItemTipsShowTime = 0;
                    m_OriginItemShowTime = item.showTipsTime;
                }
            }
            return true;
		}


        public void Reset(bool removeChild = false)
        {
            // Without removeChild the items stay in the list and only their images are reset. With
            // it, each GameObject is destroyed and the list is emptied, so SetImageItemList would
            // be needed again to refill the grid.
            foreach (UIImageItem item in m_ItemList)
            {
                item.ResetImage();
                if (removeChild)
                {
                    Destroy(item.gameObject);
                }
            }

            if (removeChild)
            {
                m_ItemList.Clear();
            }
        }
		/// <summary>
		/// 添加条目
		/// </summary>
		public UIImageItem AddItem()
		{
			// Throws before any other work if SetImageItemList has not run yet.
			if(!m_bReady)
			{
				throw( new Exception(this.name + "组件还没有初始化，请先调用SetImageItemList来进行初始化才可以正常作用该组件！"));
			}

			//超过最大数量
			if(itemCount >= itemCountMax + 1)
				return null;

			// The check above lets the count reach rowMax * columnMax + 1 before AddItem returns
			// null. The new item's index is the current count, so the index matches its list
			// position.
			int index = itemCount;
			
			UIImageItem item = new GameObject().AddComponent<UIImageItem>();
            item.name = index.ToString();
			item.index = index;
            // Top-left anchors make anchoredPosition measure from the list's top-left corner,
            // which is why setPosition negates y.
            item.rectTransform.anchorMin = new Vector2(0, 1);
            item.rectTransform.anchorMax = new Vector2(0, 1);

            // The size must be set before setPosition, because setPosition reads item.width and
            // item.height.
            item.SetSize(new Vector2(m_itemWidth, m_itemHeight));
			setPosition(item, index);

            // Passing false keeps the anchored values just set relative to the new parent instead
            // of preserving the world position.
            item.gameObject.transform.SetParent(this.gameObject.transform, false);
            // The list intercepts each item's events so it can apply its selection mode and tips
            // time before forwarding them to the caller.
            item.onClickMsg = OnSelectItem;
            item.onPointEnter = OnPointEnterItem;
            item.onPointExit = OnPointExitItem;

            if (hasTemItem)
            {
                item.gameObject.SetActive(false);
            }

			m_ItemList.Add(item);
			return item;
		}
		
		/// <summary>
		/// 获取第一个空Item
		/// </summary>
		/// <returns>The empty item.</returns>
		public UIImageItem GetEmptyItem()
		{
			// Returns the first item in list order whose datas is null, or null when every item
			// holds data.
			foreach (UIImageItem item in m_ItemList)
			{
                if (item.datas == null)
                {
					return item;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// 移除条目
		/// </summary>
		public bool RemoveItem(UIImageItem item)
		{
			// Removing an item leaves a gap in the indices, so Order renumbers the items. For
			// example, removing index 1 from items 0, 1, 2 leaves 0, 2, and Order turns the second
			// into index 1 and moves it into cell 1.
			if (m_ItemList.Contains(item))
			{
				m_ItemList.Remove(item);
				Destroy(item.gameObject);

				//整理
				Order();
				return true;
			}
			else
				return false;
		}
        /// <summary>
        /// 获取条目
        /// </summary>
        public UIImageItem GetItem(int index)
        {
            // Only the upper bound is checked. A negative index reaches the List indexer, which
            // throws ArgumentOutOfRangeException.
            if (index < itemCount)
            {
                return m_ItemList[index];
            }

            return null;
        }

		/// <summary>
		/// 设置item的位置
		/// </summary>
		/// <returns>The position.</returns>
		protected void setPosition(UIImageItem item, int index)
		{
            if (item != null)
            {
                // Converts the index into a row and column. For example, with columnMax 4, width
                // and height 32 and steps 10, index 6 is row 1, column 2. That gives x = 2 * 42 +
                // 10 + 16 = 110 and y = 42 + 10 + 16 = 68, placing the item's centre at (110,
                // -68).
                int rowIndex = 0;
                int colunmIndex = index;

                if (index >= columnMax)
                {
                    rowIndex = index / columnMax;
                    colunmIndex = index - rowIndex * columnMax;
                }
                float x = colunmIndex * (item.width + columnStep) + columnStep + item.width * 0.5f;
                float y = rowIndex * (item.height + rowStep) + rowStep + item.height * 0.5f;
                item.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y * -1);
            }
		}
		
		/// <summary>
		/// 根据索引获取ImageItem
		/// </summary>
		/// <returns>The item by index.</returns>
		/// <param name="index">Index.</param>
		public UIImageItem GetItemByIndex(int index)
		{
			return null;
		}

		/// <summary>
		/// 根据Data获取UIImageItem
		/// </summary>
		/// <param name="datas"></param>
		/// <returns></returns>
		public UIImageItem GetItemByDatas(System.Object datas)
		{
			foreach(UIImageItem item in m_ItemList)
			{
                // The data is typed object, so this compares references: an equal but separate
                // object does not match.
                if (item.datas == datas)
				{
					return item;
				}
			}
			return null;
		}

        public UIImageItem GetItemByItemId(int itemId)
        {
            foreach (UIImageItem item in m_ItemList)
            {
                // Items whose data is not a TCItemInstance are skipped. The first item holding an
                // instance with the given config id is returned.
                TCItemInstance itemIns = item.datas as TCItemInstance;
                if (itemIns != null && itemIns.config.id == itemId)
                {
                    return item;
                }
            }
            return null;
        }
		/// <summary>
		/// 根据装备获取ImageItem
		/// </summary>
		/// <returns>item.</returns>
		/// <param name="item">Item.</param>
		public UIImageItem GetItemImageByItem(TCItemInstance item)
		{
			foreach (UIImageItem itemImage in m_ItemList)
			{
				if(item == itemImage.datas)
				{
					return itemImage;
				}
			}

			return null;
		}

		/// <summary>
		/// 取消全选
		/// </summary>
		protected void cancelSelectAll()
		{
			foreach (UIImageItem item in m_ItemList)
			{
				item.select = false;
			}
		}
		/// <summary>
		/// 整理
		/// </summary>
		public void Order()
		{
			//整理图片列表
			bool noLine = false;
			//找到不同的下标
			int index = 0;
			foreach (UIImageItem item in m_ItemList)
			{
				// Stops at the first item whose stored index differs from its list position. Only
				// then does it renumber, rename and reposition every item.
				if(item.index != index)
				{
					noLine = true;
					break;
				}
				++index;
			}
			if(noLine)
			{
				//整理图片
				int i = 0;
				UIImageItem[] itemCopy = m_ItemList.ToArray();
				m_ItemList.Clear();

				i = 0;
				foreach (UIImageItem itemImage in itemCopy)
				{
					itemImage.index = i;
                    // Renamed items take the form typename_i, while AddItem names an item with its
                    // plain index.
                    itemImage.name = itemImage.GetType().Name + "_" + i;
					setPosition(itemImage, i);
					m_ItemList.Add(itemImage);
					++i;
				}
			}
		}

        private void OnShowItemTips(GameObject go, BaseEventData evenData)
        {
            // While the pointer is over the list, every item the pointer enters is given a tips
            // time of 0.
            m_CurItemTipsShowTime = 0;
            m_MouseEnter = true;
        }

        private void OnHideItemTips(GameObject go, BaseEventData evenData)
        {
            m_CurItemTipsShowTime = m_OriginItemShowTime;
            m_MouseEnter = false;
        }

        private void OnPointEnterItem(UIImageItem item)
        {
            //将统一显示时间传递给子物体，使子物体统一按照这个时间来显示提示信息
            item.showTipsTime = m_CurItemTipsShowTime;

            if (m_onPointEnterItem != null)
            {
                m_onPointEnterItem(item);
            }
        }

        private void OnPointExitItem(UIImageItem item)
        {
            //将统一显示时间传递给子物体，使子物体统一按照这个时间来显示提示信息
            item.showTipsTime = m_CurItemTipsShowTime;

            if (m_onPointExitItem != null)
            {
                m_onPointExitItem(item);
            }
        }

        public void OnSelectItem(UIImageItem item, PointerEventData evenData)
        {
            // In single mode the clicked item is selected and every other item is deselected. In
            // multiple mode the clicked item is only set selected and is never toggled off here.
            // The caller's click callback runs after either case.
            if (!multipleSelModle)
            {
                foreach (UIImageItem imgItem in m_ItemList)
                {
                    if (imgItem == item)
                    {
                        imgItem.select = true;
                    }
                    else
                    {
                        imgItem.select = false;
                    }
                }
            }
            else
            {
                item.select = true;
            }

            if (m_onClickMsg != null)
            {
                m_onClickMsg(item, evenData);
            }
        }

        void Update()
        {
            //限制滚轮只能控制滚动列表
            float scroll = Input.GetAxis("Mouse ScrollWheel");
            // Reads the wheel every frame but scrolls only when the list is ready and the pointer
            // is over it. The step is scaled by frame time and a factor of 30.
            if (m_bReady && m_MouseEnter && scroll != 0)
            {
                m_ScrollRect.verticalNormalizedPosition += scroll * Time.deltaTime * 30f;
                if (m_ScrollRect.verticalNormalizedPosition < -0.02f)
                {
                    m_ScrollRect.verticalNormalizedPosition = -0.02f;
                }
                else if (m_ScrollRect.verticalNormalizedPosition > 0.98f)
                {
                    m_ScrollRect.verticalNormalizedPosition = 1.02f;
                }
            }
        }

        /// <summary>
        /// 取消选择
        /// </summary>
        public void CancelSelect()
        {
            foreach (UIImageItem item in m_ItemList)
            {
                item.select = false;
            }
        }
	}
}
