/// <summary>
/// 特殊道具: 供调试用,打开游戏界面
/// </summary>
public class TCItemEffect_99999 : TCItemEffect
{
    public TCItemEffect_99999(TCItemInstance item)
        : base(item) { }

    protected override bool doOperate()
    {
        switch (config.targetType)
        {
            case TCItemEffectConfig.TargetType.Self:
                // Opens the game UI for a Self target only; every path, this one included, returns
                // false.
                Singleton<Game.UI.UIManager>.Instance.OpenUI<Game.UI.UIGame>();
                return false;

            default:
                return false;

        }
    }
}
