/*
 * Adds m_Sec seconds of away-from-fight time to a monster target, with the seconds parsed once
 * from effectParam as a single number.
 */
using System;


/// <summary>
/// 能力石, 使敌人定身
/// </summary>
public class TCItemEffect_50007 : TCItemEffect
{
    protected int m_Sec;

    public TCItemEffect_50007(TCItemInstance item) : base(item) 
    {
        string[] sa = effectParam.Split( new char[]{'|'} );
        if( sa.Length == 1 )
        {
            m_Sec = int.Parse(sa[0]);
        }
        else
        {
            m_Sec = 0;
        }
    }


    protected override bool doOperate()
    {
        //判断一下是否是对方离场时间, 否则返回false
        TCMonster targetMonster = targetPicker.target as TCMonster;
        // A null or non-monster target fails through the as cast, and a monster already away from
        // fighting also fails, so its time is not extended.
        if( targetMonster != null && ! targetMonster.combat.bAwayFromFighting )
        {
            targetMonster.combat.AddAwayFromFightTime(m_Sec);
            return true;
        }
        else
        {
            return false;
        }
    }
}
