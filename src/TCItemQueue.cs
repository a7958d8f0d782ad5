/*
 * Keeps the player's items in one dictionary per position, keyed by oid, and tells registered
 * listeners about each add, count change, removal and use. Items enter through AddItemInstance,
 * either directly or when the drop animation started by AddItemInstanceToMap calls back into the
 * bag. Moving, swapping and equipping are built from RemoveItemInstance followed by
 * AddItemInstance. Each of these changes is announced through FireAllListener, which reaches the
 * listeners of that position plus those registered on All. Unregistering is only queued, and the
 * queue is flushed by Update, RegisterListener and RemoveAll, so listeners may unregister while an
 * event is being delivered.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TCItemQueue:Singleton<TCItemQueue> {
    /// <summary>
    /// Field initializers have already created the three dictionaries when this body runs, so
    /// initialze can fill them.
    /// </summary>
    public TCItemQueue() {
        initialze ();
    }

    public void Initialze()
    {
       
        
    }
	// 构造函数
	// ——————
	
    public enum ItemPosition {
        /// <summary>
        /// All is a wildcard meaning every position. It has a listener list but no item dictionary,
        /// so the methods below branch on All instead of indexing m_ItemDict with it.
        /// </summary>
        Bag, Weapon, Armor, Jewelry, Shoe, Using,All
    }
	/* 每个位置存储相应的物品。
	* Bag : 背包
	* Equipment： 装备
	* Using： 正在使用的物品
	* 
	* 存储结构为：
	* 从物品管理器中获取相应位置的字典用来保存物品
	*  m_ItemDict [ Bag ]
    *  m_ItemDict [ Weapon ]
    *  m_ItemDict [ Armor ]
    *  m_ItemDict [ Jewelry ]
    *  m_ItemDict [ Shoe ]
	*  m_ItemDict [ Using ]
	*/
    private void initialze() {
        // Every enum value gets a listener list, including All. Item dictionaries are made only
        // for the six other values.
        ItemPosition[] arrayPos = (ItemPosition[])System.Enum.GetValues(typeof(ItemPosition));
        foreach (ItemPosition pos in arrayPos) {
            m_ListenerDict.Add(pos, new List<IItemUpdateInterface>());
            if (pos != ItemPosition.All) {
                m_ItemDict.Add(pos, new Dictionary<uint, TCItemInstance>());
            }
        }
    }

    public System.Collections.IEnumerator Resume() {
        // Yielding the nested enumerator makes the Unity coroutine run RemoveAll to its end before
        // this one finishes.
        yield return RemoveAll();
    }

	// 其他方法
	// ——————

    public static ItemPosition GetItemPositionByEquipType(TCItemCommon.ItemType type) {
        // Only the four equipment types map to a slot. Any other type yields All, which makes
        // PutOnEquipment do nothing, because GetItemInstanceByPos and ChangeItemPosition both
        // ignore All.
        switch (type) {
            case TCItemCommon.ItemType.Clothes: return ItemPosition.Armor;
            case TCItemCommon.ItemType.Jewelry: return ItemPosition.Jewelry;
            case TCItemCommon.ItemType.Shoe: return ItemPosition.Shoe;
            case TCItemCommon.ItemType.Weapon: return ItemPosition.Weapon;
        }
        return ItemPosition.All;
    }

    public bool RegisterListener(ItemPosition pos, IItemUpdateInterface i) {
        // Queued unregistrations are applied first. Otherwise a listener that was unregistered and
        // is registering again would be rejected as a duplicate and then dropped by the later
        // flush.
        RemoveTemListeners();
        if (i == null || m_ListenerDict[pos].Contains(i)) {
            return false;
        }
        m_ListenerDict[pos].Add(i);
        // A new listener is replayed an Add for every item already stored, so it starts in sync.
        // An All listener receives each item with its real position.
        if (pos == ItemPosition.All) {
            foreach (ItemPosition p in m_ItemDict.Keys) {
                if (p != ItemPosition.All) {
                    foreach (TCItemInstance item in m_ItemDict[p].Values) {
                        FireListener(i, p, item, ItemOperation.Add);
                    }
                }
            }
        } else {
            foreach (TCItemInstance item in m_ItemDict[pos].Values) {
                FireListener(i, pos, item, ItemOperation.Add);
            }
        }
        return true;
    }

    public void UnregisterListener(ItemPosition pos, IItemUpdateInterface i) {
        if (i != null) {
            // Removal is only queued here and the lists in m_ListenerDict are not touched. This
            // lets a listener unregister from inside ItemUpdate while FireAllListener is still
            // enumerating those lists.
            if (!m_PostRemoveListeners.ContainsKey(pos)) {
                List<IItemUpdateInterface> list_new = new List<IItemUpdateInterface>();
                m_PostRemoveListeners.Add(pos, list_new);
            }
            m_PostRemoveListeners[pos].Add(i);
        }
    }

    protected void RemoveTemListeners() {
        foreach (ItemPosition p in m_PostRemoveListeners.Keys) {
            foreach (IItemUpdateInterface i in m_PostRemoveListeners[p]) {
                // A listener queued twice is removed once; on the second pass Contains is false
                // and it is skipped.
                if (i == null || m_ListenerDict[p].Contains(i)) {
                    m_ListenerDict[p].Remove(i);
                }
            }
        }
        // Emptying the table ends the skip that FireAllListener applies to queued listeners.
        m_PostRemoveListeners.Clear();
    }

    protected void ClearAllListener() {
        foreach (ItemPosition p in m_ListenerDict.Keys) {
            List<IItemUpdateInterface> list = new List<IItemUpdateInterface>(m_ListenerDict[p]);
            foreach (IItemUpdateInterface i in list) {
                // The cursor manager instance is never queued, so it stays registered through
                // RemoveAll.
                if (i != null  &&!(i == Singleton<TCCursorManager>.Instance)) {
                    UnregisterListener(p, i);
                }
            }
        }
    }

    protected void FireAllListener(ItemPosition pos, TCItemInstance item, ItemOperation ope) {
        // With All, every listener under every key is called, and each one receives the key it
        // registered under as the position, not All.
        if (pos == ItemPosition.All) {
            foreach (ItemPosition p in m_ListenerDict.Keys) {
                foreach (IItemUpdateInterface i in m_ListenerDict[p]) {
                    // Listeners already queued for removal are skipped at once, before the queue
                    // is flushed.
                    if (!(m_PostRemoveListeners.ContainsKey(p) && m_PostRemoveListeners[p].Contains(i))) {
                        FireListener(i, p, item, ope);
                    }
                }
            }
        } else {
            foreach (IItemUpdateInterface i in m_ListenerDict[pos]) {
                if (!(m_PostRemoveListeners.ContainsKey(pos) && m_PostRemoveListeners[pos].Contains(i))) {
                    FireListener(i, pos, item, ope);
                }
            }
            // Listeners on All also get every event for a single position, with that position
            // passed.
            foreach (IItemUpdateInterface i in m_ListenerDict[ItemPosition.All]) {
                if (!(m_PostRemoveListeners.ContainsKey(ItemPosition.All) && m_PostRemoveListeners[ItemPosition.All].Contains(i))) {
                    FireListener(i, pos, item, ope);
                }
            }
        }
    }

    protected void FireListener(IItemUpdateInterface i, ItemPosition pos, TCItemInstance item, ItemOperation ope) {
        if (i != null && item != null) {
            // An Add is delivered only while the item is still stored in some position. Remove,
            // Update and Using pass through, because a Remove is fired after the item has already
            // left its dictionary.
            if (ope == ItemOperation.Add) {
                if (ItemIsExists(item, ItemPosition.All)) {
                    i.ItemUpdate(pos, item, ope);
                }
            } else {
                i.ItemUpdate(pos, item, ope);
            }
        }
    }

    public static void SetImageItemData(Game.UI.UIImageItem imageItem, TCItemInstance item) {
        if (imageItem == null || item == null) {
            return;
        }
        // If no sprite is found, the slot is left unchanged and only an error is logged.
        Sprite iconSprite = Singleton<TCIconManager>.Instance.CreateItemSprite(item.config.type, item.config.icon);
        if (iconSprite != null) {
            imageItem.SetItemIcon(iconSprite, false);
            imageItem.datas = item;
            imageItem.text = item.count.ToString();
            imageItem.mark = item.newItemMark;
            if (item.config.IsEquip) {
                imageItem.quality = item.config.quality;
            }
            // Writing the slot index back into the item is what lets SetImageItemListData find
            // this slot again, since it reuses item.index whenever it is not -1.
            item.index = imageItem.index;
        } else {
            Debug.LogError("没有找到图标" + item.config.icon+ "，图标类型为："+item.config.type);
        }
    }

    public static void SetImageItemListData(Game.UI.UIImageItemList imageList, TCItemInstance item) {
        Game.UI.UIImageItem imageItem;
        // An item that already has a slot index goes back to that slot.
        if (item.index != -1) {
            imageItem = imageList.GetItem(item.index);
            imageItem.mark = item.newItemMark;
        }
        else {
            imageItem = null;
            // Merging needs a strictly smaller total. With stackMax 10, a slot holding 6 takes 3
            // more (9), but 4 more (10) goes to an empty slot instead.
            if (item.config.stackMax > item.count) {
                Game.UI.UIImageItem stackItem = imageList.GetItemByItemId(item.config.id);
                if (stackItem != null && ((stackItem.datas as TCItemInstance).count + item.count < item.config.stackMax) )
                {
                    imageItem = stackItem;
                }
            }
            // When no matching stack with room was found, the item is written into an empty
            // slot.
            if (imageItem == null) {
                imageItem = imageList.GetEmptyItem();
            }
        }
        // Whichever slot was chosen is then written with this item's own data and count. A null
        // slot makes SetImageItemData return without effect.
        TCItemQueue.SetImageItemData(imageItem, item);
    }

	/*
	 * 物品队列方法
	 * ——————
	 * AddItemInstance 把 item 添加进队列
	 * AddItemInstanceToMap 把物品实例放到地图上
	 * RemoveItemInstance 把 item 从队列中移除
	 * GetItemInstanceByOid 通过 oid 把 item 从相应的位置取出来
	 * GetItemInstanceByPos 取出某个位置的第一个物品
	 * IsExists 判断某个位置是否存在物品
	 * ItemIsExists 通过 item 的引用判断某个位置是否存在物品。
	 */
    private void OnPickedItem(object param) {
        // This is the completion callback handed to ThrowImage below. The item enters the bag only
        // here, not when the drop starts.
        TCItemInstance item = param as TCItemInstance;
        if (item != null) {
            AddItemInstance(item, ItemPosition.Bag);
        }
    }
    public void AddItemInstanceToMap(TCItemInstance item, TCCell from, bool autoPicked = false) {
        // The cell's transformed position and its width and height form the start rectangle of the
        // drop.
        Vector2 v2 = from.transform.TransformVector(from.transform.position);
        AddItemInstanceToMap(item, v2, new Vector2(from.width, from.height), autoPicked);
    }
	public void AddItemInstanceToMap(TCItemInstance item , Vector2 pos, Vector2 size, bool autoPicked = false) {
		if (item == null) {
			return;
		}
		// 先尝试获取相同物品，在尝试获取空物品
		Game.UI.UIImageItem imageItem = null;
		//如果物品可叠加
		if (item.config.stackMax > item.count) {
			// Only checks that the bag has room for the item; nothing is stored yet. It uses the
			// same strict stacking rule as SetImageItemListData, applied to the first bag item
			// with this id.
			TCItemInstance itemAlive = GetItemInstanceByItemId(item.config.id, ItemPosition.Bag);
            //物品存在，且加上当前数量小于背包物品叠加数量
			if (itemAlive != null && (itemAlive.config.stackMax > (itemAlive.count + item.count) ) ) {
				imageItem = Singleton<Game.UI.UIManager>.Instance.GetUI<Game.UI.UIMain>().GetImageItemByItem(itemAlive);
			}
		}
		// 物品不叠加则拿空物品放
		if (imageItem == null) {
			imageItem = Singleton<Game.UI.UIManager>.Instance.GetUI<Game.UI.UIMain>().GetEmptyItem(item);
			// When neither a stack slot nor an empty slot exists, both errors are logged and
			// nothing is thrown.
			if (imageItem == null) {
				Debug.LogError("背包已满");
			}
		}		
		//可以正常显示
		if (imageItem != null) {
            Transform btn_transform = Singleton<Game.UI.UIManager>.Instance.GetUI<Game.UI.UIMain>().btnItemTab.transform;
			
            // Equipment flies toward the equipment tab button and anything else toward the item
            // tab, aiming 30 units below the button.
            if (item.config.IsEquip) {
                btn_transform = Singleton<Game.UI.UIManager>.Instance.GetUI<Game.UI.UIMain>().btnEquipTab.transform;
			
            } 
            Vector2 v2 = btn_transform.TransformVector(btn_transform.position);
			v2.y -= 30;
			if (item.config.IsEquip) {
				Game.UI.UIThrowImageMng.instance.ThrowImage(TCThrowImage.ThrowImageType.Equip, pos, size, v2, item, Color.white, OnPickedItem, autoPicked);
            }
            else {
				Game.UI.UIThrowImageMng.instance.ThrowImage(TCThrowImage.ThrowImageType.Item, pos, size, v2, item, Color.white, OnPickedItem, autoPicked);
			}
		} else {
			Debug.LogError("掉落物品失败");
		}
	}

    public void AddItemInstance(TCItemInstance item, ItemPosition pos) {
        // Null items and All are ignored, since All has no dictionary to store into.
        if (item != null && pos != ItemPosition.All) {
            //相同的物品
            if (ItemIsExists(item, pos)) {
                Debug.LogError("添加物品失败！，该物品oid = " + item.oid + "已经存在位置" + pos);
            }
            else {
                // A stackable item whose id is already here is merged into the first such instance
                // when the total stays below stackMax. Listeners get an Add for the surviving
                // instance and the incoming one is destroyed. For example, 6 stored plus 3 with
                // stackMax 10 leaves one entry of 9.
                if (item.config.stackMax > item.count) {
                    TCItemInstance itemAlive = GetItemInstanceByItemId(item.config.id, pos);
							//物品存在，且加上当前数量小于背包物品叠加数量
							if (itemAlive != null) {
                        if (itemAlive.config.stackMax > (itemAlive.count + item.count)) {
                            itemAlive.count += item.count;
                            itemAlive.newItemMark = true;
                            FireAllListener(pos, itemAlive, ItemOperation.Add);
                            item.Destroy();
                            return;
                        } else {
                            // When the total would reach stackMax, the error is logged and the
                            // item falls through to be stored as its own entry.
                            Debug.LogError("物品" + item.config.id + "已经达到最大的堆叠数" + item.config.stackMax);
                        }
                    }
                }
                m_ItemDict[pos].Add(item.oid, item);
                // Using leaves position untouched, so an item parked for use still records its bag
                // position and can sit in Bag and Using at once.
                if (pos != ItemPosition.Using) {
                    item.position = pos;
                }
                FireAllListener(pos, item, ItemOperation.Add);
            }
        }
    }
    /// <summary>
    /// 丢弃物品
    /// 大于0，数量减，Update
    /// 等于0，删除物品
    /// </summary>
    /// <param name="item"></param>
    /// <param name="pos"></param>
    public void DropItem(TCItemInstance item, int itemCount = 1, ItemPosition pos = ItemPosition.All) {
        // Items whose config forbids dropping are left alone, and no event is fired.
        if (item.config.canDrop) {
            this.RemoveItemInstance(item, itemCount, pos, true);
        }
    }
    public void DestroyItem(TCItemInstance item, int itemCount = 1, ItemPosition pos = ItemPosition.All) {
        // The count argument is not used: the whole stack is removed and destroyed.
        this.RemoveItemInstance(item, item.count, pos, true);
    }
    public void RemoveItemInstance(TCItemInstance item, int itemCount = 1, ItemPosition pos = ItemPosition.All, bool bDestroy = false) {
        if (item != null) {
            uint oid = item.oid;
            if (pos != ItemPosition.All) {
                //不是使用，且该物品数量大于itemCount
                if (pos != ItemPosition.Using && item.count > itemCount) {
                    item.count -= itemCount;
                    FireAllListener(pos, item, ItemOperation.Update);
                }
                else {
                    m_ItemDict[pos].Remove(oid);
                    if (pos != ItemPosition.Using) {
                        // The index is kept for Using because the same instance may still occupy
                        // its bag slot.
                        item.index = -1;
                    }
                    FireAllListener(pos, item, ItemOperation.Remove);
                    if (bDestroy) {
                        item.Destroy();
                    }
                }
            }
            else {
                // With All, the dictionaries are scanned and only the first one holding the oid is
                // changed, so an item in both Bag and Using is affected in one place only.
                foreach (ItemPosition p in m_ItemDict.Keys) {
                    if (p != ItemPosition.All && m_ItemDict[p].ContainsKey(oid)) {
                        //该物品数量大于itemCount
                        if (item.count > itemCount) {
                            item.count -= itemCount;
                            // This Update is fired with All, so every listener receives it under
                            // its own registered position.
                            FireAllListener(pos, item, ItemOperation.Update);
                        }
                        else {
                            m_ItemDict[p].Remove(oid);
                            item.index = -1;
                            FireAllListener(p, item, ItemOperation.Remove);
                            if (bDestroy) {
                                item.Destroy();
                            }
                        }
                        //同一个物品不同位置
                        break;
                    }
                }
            }
        }
    }
    public System.Collections.IEnumerator RemoveAll() {
        // Runs as a coroutine that destroys one item per frame, because yield return 0 waits a
        // frame. Thirty stored items take about thirty frames.
        foreach (ItemPosition pos in m_ItemDict.Keys) {
            if (pos != ItemPosition.All) {
                // A copy is iterated, and the position's dictionary is cleared only after all of
                // its items have been announced and destroyed.
                List<TCItemInstance> list_items = new List<TCItemInstance>(m_ItemDict[pos].Values);
                foreach (TCItemInstance item in list_items) {
                    item.index = -1;
                    FireAllListener(pos, item, ItemOperation.Remove);
                    item.Destroy();
                    yield return 0;
                }
                m_ItemDict[pos].Clear();
            }
        }
        // Listeners are queued and then flushed at once, so the cursor manager is the only
        // listener that stays registered.
        ClearAllListener();
        RemoveTemListeners();
    }

    /*
	* 交换某俩个位置的物品
	*/
    public void ItemExchangePosition(TCItemInstance item1, TCItemInstance item2) {
        if (item1 != null && item2 != null) {
            // Positions and indices are captured first because RemoveItemInstance resets index to
            // -1. The indices are then swapped so each item takes the other's slot, and each item
            // is added at the other's former position.
            ItemPosition t_pos1 = item1.position;
            ItemPosition t_pos2 = item2.position;
            int index1 = item1.index;
            int index2 = item2.index;
            RemoveItemInstance(item1, item1.count, t_pos1);
            RemoveItemInstance(item2, item2.count, t_pos2);
            item1.index = index2;
            item2.index = index1;

            AddItemInstance(item2, t_pos1);
            AddItemInstance(item1, t_pos2);
        }
    }
    public void ChangeItemPosition(TCItemInstance item, ItemPosition pos, Game.UI.UIImageItem targetImageItem = null) {
        if (item == null || pos == ItemPosition.All) {
            return;
        }
        // Removing the full count drops the entry rather than lowering it. Without a target slot
        // the index stays -1 unless the item came from Using, and SetImageItemListData treats -1
        // as needing a stack or empty slot.
        RemoveItemInstance(item, item.count, item.position);
        if (targetImageItem != null) {
            item.index = targetImageItem.index;
        }
        AddItemInstance(item, pos);
    }

    public TCItemInstance GetItemInstanceByOid(uint oid, ItemPosition pos = ItemPosition.All) {
        if (pos != ItemPosition.All) {
            if (m_ItemDict[pos].ContainsKey(oid)) {
                return m_ItemDict[pos][oid];
            }
        }
        else {
            // With All, the first position holding the oid wins, in the dictionaries' enumeration
            // order.
            foreach (ItemPosition p in m_ItemDict.Keys) {
                if (p != ItemPosition.All && m_ItemDict[p].ContainsKey(oid)) {
                    return m_ItemDict[p][oid];
                }
            }
        }
        return null;
    }

    public TCItemInstance GetItemInstanceByItemId(int itemId, ItemPosition pos) {
        if (pos != ItemPosition.All) {
            // Returns the first instance with this id; other stacks of the same id are not
            // reached.
            foreach (TCItemInstance item in m_ItemDict[pos].Values) {
                if (itemId == item.config.id) {
                    return item;
                }
            }
        } else {
            foreach (ItemPosition p in m_ItemDict.Keys) {
                if (p != ItemPosition.All) {
                    foreach(TCItemInstance item in m_ItemDict[p].Values) {
                        if (item.config.id == itemId) {
                            return item;
                        }
                    }
                }
            }
        }
        return null;
    }
	public TCItemInstance GetItemInstanceByPos(ItemPosition pos) {
		// Returns whichever entry enumerates first, or null when the position is empty or is All.
		if (IsExists(pos)) {
			return m_ItemDict[pos].Values.First();
		}
		return null;
	}
	public TCItemInstance[] GetItemInstancesByPos(ItemPosition pos) {
		if (IsExists(pos)) {
			// Empty positions and All give null, not an empty array.
			return m_ItemDict[pos].Values.ToArray();
		}
		return null;
	}
    public bool IsExists(ItemPosition pos) {
        // ContainsKey makes All report false rather than throw.
        if (m_ItemDict.ContainsKey(pos) && m_ItemDict[pos].Count > 0) {
            return true;
        } else {
            return false;
        }
    }
    public bool ItemIsExists(TCItemInstance item, ItemPosition pos = ItemPosition.All) {
        if (item != null) {
            return ItemIsExists(item.oid, pos);
        }
        return false;
    }
    public bool ItemIsExists(uint itemOid, ItemPosition pos = ItemPosition.All) {
        if (pos != ItemPosition.All) {
            return m_ItemDict[pos].ContainsKey(itemOid);
        } else {
            foreach(ItemPosition p in m_ItemDict.Keys) {
                if (p != ItemPosition.All && m_ItemDict[p].ContainsKey(itemOid)) {
                    return true;
                }
            }
        }
        return false;
    }

    public void OnCancelUseItem()
    {
        TCItemInstance item = this.GetItemUsing();
        if (item != null)
        {
            // The whole Using entry is removed. The item is not destroyed and its bag entry is
            // untouched.
            this.RemoveItemInstance(item, item.count, ItemPosition.Using);
        }
    }

    public void PutOnEquipment (TCItemInstance equip) {
        ItemPosition pos = GetItemPositionByEquipType(equip.config.type);
        
        //判断当前穿戴的装备
        TCItemInstance item = GetItemInstanceByPos(pos);
        if (item != null) {
            //有的话 交换格子
            ItemExchangePosition(item, equip);
            //一个背包穿戴的介子 和另一个格子的物品交换
        } 
        else {
            //直接给穿上装备
            ChangeItemPosition(equip, pos);
        }
    }
    public void UnloadEquipment(TCItemInstance equip) {
        if (equip != null) {
            ChangeItemPosition(equip, ItemPosition.Bag);
        }
    }
    /// <summary>
    /// 使用物品包括装备
    /// </summary>
    /// <param name="item"></param>
    public void PreUseItem(TCItemInstance item) {
        // A dead player cannot use or equip anything.
        if (!Singleton<TCPlayerManager>.Instance.player.alive)  return;

		if (item.config.type == TCItemCommon.ItemType.Clothes || item.config.type == TCItemCommon.ItemType.Jewelry||item.config.type == TCItemCommon.ItemType.Shoe||item.config.type == TCItemCommon.ItemType.Weapon) {
            PutOnEquipment(item);
			return;
		}
		if (item.config.type == TCItemCommon.ItemType.Normal || item.config.type == TCItemCommon.ItemType.None) {
			// For ordinary items only one item may wait for targets at a time. A missing target
			// picker means nothing happens.
			if (!this.IsUsingItem) {
				if (item.itemEffect == null) {
					Debug.LogError("无物品效果");
					return;
				}
				if (item.itemEffect.targetPicker != null) {
                    //判断是否为玩家
                    if (item.itemEffect.targetPicker is TCItemEffectTargetPkSelf) {
						OnUseItem(item);
                    } else {
						AddItemInstance(item, ItemPosition.Using);
					}
				}
			} else {
				Debug.LogError("物品正在选取使用对象中……");
			}
            return;
		}
	}
    private void OnUseItem(TCItemInstance item, int count = 1) {
		//对其使用	
		if (item.itemEffect.Operate()) {
            FireAllListener(ItemPosition.Bag, item, ItemOperation.Using);
			RemoveItemInstance(item, count,  ItemPosition.Using,false);
			if (item.config.expend) {
				RemoveItemInstance(item, count, ItemPosition.Bag,true);
			}
		} else {
			OnCancelUseItem();
		}
    }
    public void OnPickItemEffectTarget(TCActor actor) {
        TCItemInstance item = this.GetItemUsing();
        if (item != null) {
            // An accepted actor that does not finish the pick leaves the item in Using, waiting
            // for more targets. A rejected actor ends the use without consuming the item.
            if (item.itemEffect.targetPicker.OnPickActor(actor)) {
                if (item.itemEffect.targetPicker.IsPickFinish()) {
					actor.OnUseItem(item, true);
                   this.OnUseItem(item);
                }
            } else {
                this.RemoveItemInstance(item,1, ItemPosition.Using, false);
                actor.OnUseItem(item, false);
			}
        }
        else {
            Debug.LogError(" 没有正在使用的物品");
        }
    }
    //有正在使用的物品
    public bool IsUsingItem {
        get {
            if (this.GetItemUsing() == null)
            {
                return false;
            }
            return true;
        }
    }
    //获得正在使用的物品
    public TCItemInstance GetItemUsing() {
        // Exactly one entry counts as in use. Zero entries, or more than one, give null and make
        // IsUsingItem false.
        if (this.m_ItemDict.ContainsKey(ItemPosition.Using) && this.m_ItemDict[ItemPosition.Using].Count == 1) {
            return this.m_ItemDict[ItemPosition.Using].Values.Last();
        }
        return null;
    }
    public TCItemInstance GetGoldKey() {
        // Looks up a fixed item id in the bag only, so a key stored elsewhere is not found.
        return this.GetItemInstanceByItemId(2002, ItemPosition.Bag);
    }
    public TCItemInstance GetSliveKey() {
        return this.GetItemInstanceByItemId(2001, ItemPosition.Bag);
    }
    public void Update() {
        // Flushes queued unregistrations. Until this, RegisterListener or RemoveAll runs,
        // unregistered listeners stay in the lists, though FireAllListener already skips them.
        this.RemoveTemListeners();
    }
	// 成员变量
	// ——————
    public enum ItemOperation{Add, Update, Remove, Using}
    /// <summary>
    /// ItemUpdate is called for every event, and pos is the position of the change. The exception
    /// is an Update from a removal with All, where each listener gets its own registered position.
    /// </summary>
    public interface IItemUpdateInterface {
       void ItemUpdate(ItemPosition pos, TCItemInstance item, ItemOperation ope);
    }
    /// <summary>
    /// Listener lists per position, including All.
    /// </summary>
    private Dictionary<ItemPosition, List<IItemUpdateInterface>> m_ListenerDict = new Dictionary<ItemPosition, List<IItemUpdateInterface>>();
    /// <summary>
    /// Item storage: one dictionary per position except All, keyed by item oid.
    /// </summary>
    private Dictionary<ItemPosition, Dictionary<uint, TCItemInstance>> m_ItemDict = new Dictionary<ItemPosition, Dictionary<uint, TCItemInstance>>();
    /// <summary>
    /// Listeners queued by UnregisterListener, per position, until RemoveTemListeners applies them.
    /// </summary>
    private Dictionary<ItemPosition, List<IItemUpdateInterface>> m_PostRemoveListeners = new Dictionary<ItemPosition, List<IItemUpdateInterface>>();
}
