/// <summary>
/// 技能：白色护身符
/// 功能：增加一点属性点
/// </summary>
public class TCItemEffect_10006 : TCItemEffect
{
    public TCItemEffect_10006(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        // Only the Self target type is supported; others log an error and return false.
        switch( config.targetType )
        {
            case TCItemEffectConfig.TargetType.Self:
                {
                    TCPlayer player = Singleton<TCPlayerManager>.Instance.player;
                    
                    // Raises the player's total attribute points by one per use, leaving the
                    // combat stats themselves untouched.
                    player.combat.attributePoint.AddTotalPoint(1);
                    return true;
                }
                
            default:
                UnityEngine.Debug.LogError("技能 TCItemEffect_10005 的作用目标类型错误");
                break;
            
        }
        return false;
    }
}
