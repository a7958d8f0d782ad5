/// <summary>
/// 技能：春天之火
/// </summary>
public class TCItemEffect_10019 : TCItemEffect
{
    public TCItemEffect_10019(TCItemInstance item) : base(item) 
    {
    }

    protected override bool doOperate()
    {
        // Only the Self target type adds buff 1435 to the player; no check is made for an existing
        // copy, so each use adds another.
        if (config.targetType == TCItemEffectConfig.TargetType.Self)
        {
            TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1435);
            Singleton<TCBuffQueue>.Instance.AddPlayerBuff(buff, TCPlayerManager.Instance.player);
            return true;
        }
        else
        {
            UnityEngine.Debug.LogError("技能TCItemEffect10019在选取目标时出错");
        }
        return false;
    }
}
