/// <summary>
/// 黄色气泡与4颗散发火苗的气泡合成
/// </summary>
public class TCItemEffect_10024 : TCItemEffectItemCompose
{
    public TCItemEffect_10024(TCItemInstance item) : base(item)
    {
        // Configures only the inherited fields: target item 1120 from an item count of 4.
        m_TargetItemId = 1120;
        m_ItemCount = 4;
    }
}
