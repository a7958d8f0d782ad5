/*
 * Ties one item to buff 1200 in two ways: while the item sits in the bag, bag add and remove
 * events put the buff on the player or take it off, and when the item is used on a monster it
 * gives that monster the same buff. The constructor registers for bag events only when
 * config.operateInBag is set, and Destroy unregisters under the same condition, so the two checks
 * must stay paired or the listener outlives the effect.
 */
using System.Collections.Generic;

/// <summary>
/// 技能：神器|回光返照
/// 功能：死亡后，立即获得大量生命。
/// </summary>
public class TCItemEffect_10010 : TCItemEffect, TCItemQueue.IItemUpdateInterface
{
    public TCItemEffect_10010(TCItemInstance item) : base(item) 
    {
        if (config.operateInBag)
        {
            Singleton<TCItemQueue>.Instance.RegisterListener(TCItemQueue.ItemPosition.Bag, this);
        }
    }

    public override void Destroy()
    {
        if (config.operateInBag)
        {
            Singleton<TCItemQueue>.Instance.UnregisterListener(TCItemQueue.ItemPosition.Bag, this);
        }
    }

    public virtual void ItemUpdate(TCItemQueue.ItemPosition pos, TCItemInstance item, TCItemQueue.ItemOperation ope)
    {
        // Bag events arrive for every item, so the parameter, which shadows the field, is compared
        // with this.item to react only to this effect's own item.
        if (item == this.item)
        {
            if (ope == TCItemQueue.ItemOperation.Add)
            {
                if (Singleton<TCBuffQueue>.Instance.GetPlayerBuff(1200) == null)
                {
                    TCBuffInstance buffInstance = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1200);
                    Singleton<TCBuffQueue>.Instance.AddPlayerBuff(buffInstance, TCPlayerManager.Instance.player);
                }
            }
            else if (ope == TCItemQueue.ItemOperation.Remove)
            {
                TCBuffInstance buffInstance = Singleton<TCBuffQueue>.Instance.GetPlayerBuff(1200);
                Singleton<TCBuffQueue>.Instance.RemovePlayerBuff(buffInstance, true);
            }
        }
    }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCMonster targetMonster = targetPicker.target as TCMonster;
            if (targetMonster != null)
            {
                // The buff is added only if absent, yet the use counts as a success either way.
                if (Singleton<TCBuffQueue>.Instance.GetMonsterBuff(targetMonster, 1200) == null)
                {
                    TCBuffInstance buffInstance = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1200);
                    Singleton<TCBuffQueue>.Instance.AddMonsterBuff(targetMonster, buffInstance);
                }
                return true;
            }
        }
        else
        {
            UnityEngine.Debug.LogError("技能TCItemEffect10010在选取目标时出错");
        }
        return false;
    }

    protected virtual void Invalid()
    {
    }
}
