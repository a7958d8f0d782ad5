/*
 * Attaches an item's effect to an equipment slot. The constructor maps the item type to a slot
 * position and registers with the TCItemQueue singleton for that slot. ItemUpdate then reacts to
 * adds and removes of this exact item by calling Operate or the invalid hook. Destroy unregisters
 * the listener before the base teardown.
 */
using System.Collections.Generic;
using UnityEngine;

public class TCEquipEffect : TCItemEffect, TCItemQueue.IItemUpdateInterface
{
    protected TCItemQueue.ItemPosition m_Pos;
    public TCEquipEffect(TCItemInstance item) : base(item) {
        // Only equipment registers. Clothes, shoes, jewelry and weapons get their own slot, and
        // any other equip type listens on All. A non-equip item only logs an error and is never
        // registered.
        if (item.config.IsEquip) {
            m_Pos = TCItemQueue.ItemPosition.All;
            if (item.config.type == TCItemCommon.ItemType.Clothes) {
                m_Pos = TCItemQueue.ItemPosition.Armor;
            }
            else if (item.config.type == TCItemCommon.ItemType.Shoe) {
                m_Pos = TCItemQueue.ItemPosition.Shoe;
            }
            else if (item.config.type == TCItemCommon.ItemType.Jewelry) {
                m_Pos = TCItemQueue.ItemPosition.Jewelry;
            }
            else if (item.config.type == TCItemCommon.ItemType.Weapon) {
                m_Pos = TCItemQueue.ItemPosition.Weapon;
            }

            Singleton<TCItemQueue>.Instance.RegisterListener(m_Pos, this);
        }
        else {
            Debug.LogError("物品：" + item.config.id + "不是装备，不能使用TCEquipEeffect");
        }
    }

    /// <summary>
    /// Events for other items in the same slot are ignored. The doOperate here returns false, so
    /// Operate takes its failure audio path unless a subclass overrides it.
    /// </summary>
    public void ItemUpdate(TCItemQueue.ItemPosition pos, TCItemInstance item, TCItemQueue.ItemOperation ope) {
        if (this.item == item) {
            if (ope == TCItemQueue.ItemOperation.Add) {
                Operate();
            }
            else if (ope == TCItemQueue.ItemOperation.Remove) {
                invalid();
            }
        }
    }

    protected virtual void invalid() { }

    public override void Destroy() {
        Singleton<TCItemQueue>.Instance.UnregisterListener(m_Pos, this);
        base.Destroy();
    }

    protected override bool doOperate() {
        return false;
    }
}
