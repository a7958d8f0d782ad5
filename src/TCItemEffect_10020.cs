/// <summary>
/// 装备效果：护目镜
/// 效果：30%的概率，打怪闪光秒杀普通怪物
/// </summary>
public class TCItemEffect_10020 : TCEquipEffect
{
    public TCItemEffect_10020(TCItemInstance item) : base(item) { }

    protected override void invalid()
    {
        // Removes player buff 8, the same buff id that doOperate adds.
        Singleton<TCBuffQueue>.Instance.RemovePlayerBuff(8, true);
    }

    protected override bool doOperate()
    {
        // The buff is added only when missing, so repeated calls keep one copy, and the method
        // returns false even after adding it.
        if (Singleton<TCBuffQueue>.Instance.GetPlayerBuff(8) == null)
        {
            TCBuffInstance buffInstance = Singleton<TCBuffManager>.Instance.CreateBuffInstance(8);
            Singleton<TCBuffQueue>.Instance.AddPlayerBuff(buffInstance, TCPlayerManager.Instance.player);
        }
        return false;
    }
}
