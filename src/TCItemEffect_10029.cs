/// <summary>
/// 功能：5颗散发火苗的气泡合成紫玉米
/// </summary>
public class TCItemEffect_10029 : TCItemEffectItemCompose
{
    public TCItemEffect_10029(TCItemInstance item) : base(item)
    {
        // Sets the inherited fields with target item 1137 and a count of 5.
        m_TargetItemId = 1137;
        m_ItemCount = 5;
    }
}
