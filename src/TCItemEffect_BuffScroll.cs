/*
 * Gives the living player one buff chosen at random from m_BuffIdList, which subclasses fill in
 * their constructors.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 玩家发动Buff卷轴类
/// </summary>
public class TCItemEffect_BuffScroll : TCItemEffect
{
    protected List<int> m_BuffIdList = new List<int>();

    public TCItemEffect_BuffScroll(TCItemInstance item)
        : base(item) 
    {
    }


    protected override bool doOperate()
    {
        if (Singleton<TCPlayerManager>.Instance.player.alive && m_BuffIdList.Count > 0)
        {
            // Unity's int Range excludes the max, so with three ids the index is 0, 1 or 2; the
            // Count check keeps an empty list from being indexed.
            int randomIndex = UnityEngine.Random.Range(0, m_BuffIdList.Count);
            TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(m_BuffIdList[randomIndex]);
            return Singleton<TCBuffQueue>.Instance.AddPlayerBuff(buff, Singleton<TCPlayerManager>.Instance.player);
        }
        return false;
    }
}
