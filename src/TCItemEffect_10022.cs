using Game.BuffScript;

/// <summary>
/// 功能：加速器
/// </summary>
public class TCItemEffect_10022 : TCItemEffect
{
    public TCItemEffect_10022(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        if (targetPicker.target != null && targetPicker.target is TCMonster)
        {
            // Looks up buff 10 on the target monster and hands this item to its script through
            // UseItem; the cast expects that script to be a TCGoodOrEvilBuff.
            TCBuffInstance buffInstance = Singleton<TCBuffQueue>.Instance.GetMonsterBuff(targetPicker.target as TCMonster, 10);
            if (buffInstance != null)
            {
                TCGoodOrEvilBuff goeBuff = buffInstance.buffScript as TCGoodOrEvilBuff;
                goeBuff.UseItem(item);
                // Every path returns false, including the one where the item was handed on.
                return false;
            }
            else
            {
                return false;
            }
        }
        return false;
    }
}
