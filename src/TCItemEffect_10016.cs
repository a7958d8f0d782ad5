/// <summary>
/// 技能：变幻术之火
/// 效果：4颗致命气泡合成灰色玉米
/// </summary>
public class TCItemEffect_10016 : TCItemEffectItemCompose
{
    public TCItemEffect_10016(TCItemInstance item) : base(item) 
    {
        // Only sets the two inherited compose fields; all behaviour comes from the base class.
        m_TargetItemId = 1119;
        m_ItemCount = 4;
    }
}
