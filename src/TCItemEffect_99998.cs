/// <summary>
/// 特殊道具: 供调试用,放大镜点了显示魔法鸡蛋
/// </summary>
public class TCItemEffect_99998 : TCItemEffect
{
    public TCItemEffect_99998(TCItemInstance item)
        : base(item) { }

    protected override bool doOperate()
    {
        switch (config.targetType)
        {
            case TCItemEffectConfig.TargetType.Self:
                {
                    int spriteId = TCPillarProcess_Level_4.magicSpriteId;
                    // A sprite id of 0 opens nothing; otherwise the item sprite for that id is
                    // shown in the image browser.
                    if( spriteId != 0  )
                    {
                        UnityEngine.Sprite sprite = Singleton<TCIconManager>.Instance.CreateItemSprite( TCItemCommon.ItemType.Normal, spriteId );
                        Singleton<Game.UI.UIManager>.Instance.OpenUI<Game.UI.UIImageBrowser>(sprite);
                    }
                }
                // Returns false even after opening the browser, as every other target type does.
                return false;

            default:
                return false;

        }
    }
}
