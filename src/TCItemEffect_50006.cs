/*
 * Heals the living player by a fixed amount parsed once from effectParam; the use fails when the
 * player is dead or already at full hp.
 */
using System;
using UnityEngine;

/// <summary>
/// 能力石, 恢复生命
/// </summary>
public class TCItemEffect_50006 : TCItemEffect
{
    protected int m_Hp;

    public TCItemEffect_50006(TCItemInstance item) : base(item) 
    {
        string[] sa = effectParam.Split( new char[]{'|'} );
        // Exactly one part is required: "30" gives 30, while "30|5" has two parts and leaves m_Hp
        // at 0.
        if( sa.Length == 1 )
        {
            m_Hp = int.Parse(sa[0]);
        }
        else
        {
            m_Hp = 0;
        }
    }


    protected override bool doOperate()
    {
        TCPlayer player = Singleton<TCPlayerManager>.Instance.player;
        if( player.alive == false || player.combat.hp == player.combat.hpMax )
            return false;

        Singleton<TCPlayerManager>.Instance.player.combat.SetHp(player.combat.hp + m_Hp, true);

        return true;
    }
}
