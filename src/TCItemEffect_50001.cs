/*
 * Configures the inherited store scroll with four store ids, added to m_StoreId in this order.
 */
using UnityEngine;

/// <summary>
/// 商店卷轴
/// </summary>
public class TCItemEffect_50001 : TCItemEffect_StoreScroll
{
    public TCItemEffect_50001(TCItemInstance item) : base(item) 
    {
        m_StoreId.Add(102007);
        m_StoreId.Add(102019);
        m_StoreId.Add(102022);
        m_StoreId.Add(102034);
    }
}
