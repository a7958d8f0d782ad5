/// <summary>
/// 功能：4颗散发火苗的气泡合成黑玉米
/// </summary>
public class TCItemEffect_10028 : TCItemEffectItemCompose
{
    public TCItemEffect_10028(TCItemInstance item) : base(item)
    {
        // Configures the base compose fields with item 1124 and count 4.
        m_TargetItemId = 1124;
        m_ItemCount = 4;
    }
}
