/*
 * Links one item to buff 1423: while the item is in the bag, bag add and remove events give the
 * player that buff or take it away, and when the item is used on a monster, the same buff goes to
 * that monster. Listener registration in the constructor and removal in Destroy both depend on
 * config.operateInBag, so the two checks must stay matched.
 */
using System.Collections.Generic;

/// <summary>
/// 技能：狡猾的绿色妖术之火
/// </summary>
public class TCItemEffect_10017 : TCItemEffect, TCItemQueue.IItemUpdateInterface
{
    public TCItemEffect_10017(TCItemInstance item) : base(item) 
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
        // Every bag event reaches this listener, so the item parameter, which shadows the field,
        // is checked against this.item to keep only this effect's item.
        if (item == this.item)
        {
            if (ope == TCItemQueue.ItemOperation.Add)
            {
                if (Singleton<TCBuffQueue>.Instance.GetPlayerBuff(1423) == null)
                {
                    TCBuffInstance buffInstance = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1423);
                    Singleton<TCBuffQueue>.Instance.AddPlayerBuff(buffInstance, TCPlayerManager.Instance.player);
                }
            }
            else if (ope == TCItemQueue.ItemOperation.Remove)
            {
                TCBuffInstance buffInstance = Singleton<TCBuffQueue>.Instance.GetPlayerBuff(1423);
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
                // The buff is added only if the monster lacks it, and the use returns true whether
                // or not it was added.
                if (Singleton<TCBuffQueue>.Instance.GetMonsterBuff(targetMonster, 1423) == null)
                {
                    TCBuffInstance buffInstance = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1423);
                    Singleton<TCBuffQueue>.Instance.AddMonsterBuff(targetMonster, buffInstance);
                }
                return true;
            }
        }
        else
        {
            UnityEngine.Debug.LogError("技能TCItemEffect10017在选取目标时出错");
        }
        return false;
    }

    protected virtual void Invalid()
    {
    }
}
