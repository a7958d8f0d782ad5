/// <summary>
/// 功能：4颗散发火苗的气泡合成白玉米
/// </summary>
public class TCItemEffect_10027 : TCItemEffectItemCompose
{
    public TCItemEffect_10027(TCItemInstance item) : base(item)
    {
        // Just sets the inherited target item id 1123 and count 4.
        m_TargetItemId = 1123;
        m_ItemCount = 4;
    }
}
