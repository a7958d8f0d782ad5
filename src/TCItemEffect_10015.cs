/// <summary>
/// 技能：洗点
/// </summary>
public class TCItemEffect_10015 : TCItemEffect
{
    public TCItemEffect_10015(TCItemInstance item) : base(item) 
    {
    }

    protected override bool doOperate()
    {
        switch( config.targetType )
        {
            case TCItemEffectConfig.TargetType.Self:
                {
                    TCPlayer player = Singleton<TCPlayerManager>.Instance.player;
                    TCCombatPlayer.AttributePointStruct pointStruct = player.combat.attributePoint;
                    // Resets only when some points are spent: total 5 with 5 left has nothing to
                    // reset and returns false, while total 5 with 2 left resets and returns true.
                    if( pointStruct.totalPoint - pointStruct.leftPoint != 0 )
                    {
                        player.combat.ResetAttriubtePoint( false );
                        return true;
                    }
                }
                // The Self case reaches this false when no points are spent.
                return false;
            default:
                UnityEngine.Debug.LogError("技能 TCItemEffect_10015 的作用目标类型错误");
                break;
        }
        return false;
    }
}
