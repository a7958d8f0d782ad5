/*
 * Unlock condition that is met when the configured item is used from the bag. The constructor
 * parses the item ID and registers for bag updates. Each Using operation on a matching item runs
 * Check, and Finish unregisters before the base cleanup.
 */
using UnityEngine;

public class TCActorUnlockConditionUseItem : TCActorUnlockCondition, TCItemQueue.IItemUpdateInterface
{
    protected int m_ItemId;

    public TCActorUnlockConditionUseItem(TCActor actor, string param, UnlockAction action)
            : base(actor, param, action)
    {
        // A parameter that does not parse is logged, and the ID is set to 0.
        if (!int.TryParse(param, out m_ItemId))
        {
            UnityEngine.Debug.LogError("解析解锁条件：TCActorUnlockConditionUseItem：" + param);
            m_ItemId = 0;
        }
        Singleton<TCItemQueue>.Instance.RegisterListener(TCItemQueue.ItemPosition.Bag, this);
    }

    /// 清理
    public override void Finish()
    {
        Singleton<TCItemQueue>.Instance.UnregisterListener(TCItemQueue.ItemPosition.Bag, this);
        base.Finish();
    }

    public void ItemUpdate(TCItemQueue.ItemPosition pos, TCItemInstance item, TCItemQueue.ItemOperation ope)
    {
        if (ope == TCItemQueue.ItemOperation.Using
           && item.config.id == m_ItemId)
        {
            Check();
        }
    }
}
