/// <summary>
/// 技能：蓝色盾牌
/// </summary>
public class TCItemEffect_10004 : TCItemEffect
{
    public TCItemEffect_10004(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        // Only the Self target type is handled; any other type logs an error, breaks out of the
        // switch and returns false.
        switch( config.targetType )
        {
            case TCItemEffectConfig.TargetType.Self:
                {
                    TCPlayer player = Singleton<TCPlayerManager>.Instance.player;
                    // A fresh property object carrying only a staMax bonus of 5 is passed to the
                    // player's extern properties on every use.
                    TCCombatProperty combatProperty = new TCCombatProperty();
                    combatProperty.staMax += 5;
                    player.combat.AddExternProperties(combatProperty);
                    return true;
                }
                
            default:
                UnityEngine.Debug.LogError("技能 TCItemEffect_10004 的作用目标类型错误");
                break;
            
        }
        return false;
    }
}
