/// <summary>
/// 装备效果：起疯手套
/// 效果：30%的概率，攻击怪物提升攻击效果
/// </summary>
public class TCItemEffect_10021 : TCEquipEffect
{
    public TCItemEffect_10021(TCItemInstance item) : base(item) { }

    protected override void invalid()
    {
        // Takes player buff 9 off, the buff id that doOperate puts on.
        Singleton<TCBuffQueue>.Instance.RemovePlayerBuff(9, true);
    }

    protected override bool doOperate()
    {
        // Adds buff 9 only when the player lacks it, so there is never a second copy, and returns
        // false on every path.
        if (Singleton<TCBuffQueue>.Instance.GetPlayerBuff(9) == null)
        {
            TCBuffInstance buffInstance = Singleton<TCBuffManager>.Instance.CreateBuffInstance(9);
            Singleton<TCBuffQueue>.Instance.AddPlayerBuff(buffInstance, TCPlayerManager.Instance.player);
        }
        return false;
    }
}
