/*
 * Fills the inherited buff scroll with three buff ids, one of which the base picks at random per
 * use.
 */
using UnityEngine;

/// <summary>
/// 复活卷轴(撤退、洗点、复活)
/// </summary>
public class TCItemEffect_50002 : TCItemEffect_BuffScroll
{
    public TCItemEffect_50002(TCItemInstance item)
        : base(item)
    {
        m_BuffIdList.Add(1400);
        m_BuffIdList.Add(1401);
        m_BuffIdList.Add(1402);
    }
}
