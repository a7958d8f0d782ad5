/// <summary>
/// 蓝玉米与4颗散发火苗的气泡合成
/// </summary>
public class TCItemEffect_10025 : TCItemEffectItemCompose
{
    public TCItemEffect_10025(TCItemInstance item) : base(item)
    {
        // Only the inherited fields are set: target item 1121, item count 4.
        m_TargetItemId = 1121;
        m_ItemCount = 4;
    }
}
