/*
 * Turns a bag item into another item. The effect listens on the bag position, and when this item
 * is added with a count of at least m_ItemCount, Operate creates the m_TargetItemId item. It then
 * removes the whole stack of this item from the bag and adds the result. Destroy unregisters the
 * listener.
 */
using UnityEngine;

// 物品合成
public class TCItemEffectItemCompose : TCItemEffect, TCItemQueue.IItemUpdateInterface
{
    protected int m_TargetItemId;
    protected int m_ItemCount;

    public TCItemEffectItemCompose(TCItemInstance item)
        : base(item) {
        Singleton<TCItemQueue>.Instance.RegisterListener(TCItemQueue.ItemPosition.Bag, this);
    }

    public override void Destroy()
    {
        Singleton<TCItemQueue>.Instance.UnregisterListener(TCItemQueue.ItemPosition.Bag, this);
        base.Destroy();
    }

    public void ItemUpdate(TCItemQueue.ItemPosition pos, TCItemInstance item, TCItemQueue.ItemOperation ope) {
        if (pos == TCItemQueue.ItemPosition.Bag) {
            if (ope == TCItemQueue.ItemOperation.Add) {
                if (item == this.item && item.count >= m_ItemCount) {
                    Operate();
                }
            }
        }
    }

    protected override bool doOperate() {
        var result = Singleton<TCItemManager>.Instance.CreateItemInstance(m_TargetItemId);
        if (result != null)
        {
            TCPlayerAudioSource.instatnce.ItemCompose();
            // The old stack, all of item.count at once, is removed before the result is added.
            Singleton<TCItemQueue>.Instance.RemoveItemInstance(item, item.count, TCItemQueue.ItemPosition.Bag, true);
            Singleton<TCItemQueue>.Instance.AddItemInstance(result, TCItemQueue.ItemPosition.Bag);
        }
        else
        {
            Debug.LogError("合成物品" + m_TargetItemId + "失败！");
        }
        // Returns true in both branches, so Operate takes its success path whichever branch ran.
        return true;
    }
}
