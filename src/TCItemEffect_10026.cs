/// <summary>
/// 功能：4颗散发火苗的气泡合成红玉米
/// </summary>
public class TCItemEffect_10026 : TCItemEffectItemCompose
{
    public TCItemEffect_10026(TCItemInstance item) : base(item)
    {
        // Sets the inherited compose fields to target item 1122 and count 4.
        m_TargetItemId = 1122;
        m_ItemCount = 4;
    }
}
