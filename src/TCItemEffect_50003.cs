/*
 * Restores a random amount of stamina to the living player, with the range read once from
 * effectParam as "min|max".
 */
using System;

/// <summary>
/// 能力石, 恢复随机体力
/// </summary>
public class TCItemEffect_50003 : TCItemEffect
{
    protected int m_MinSta;
    protected int m_MaxSta;

    public TCItemEffect_50003(TCItemInstance item) : base(item) 
    {
        string[] sa = effectParam.Split( new char[]{'|'} );
        if( sa.Length == 2 )
        {
            m_MinSta = int.Parse(sa[0]);
            m_MaxSta = int.Parse(sa[1]);
        }
        else
        {
            m_MinSta = 0;
            m_MaxSta = 0;
        }
    }


    protected override bool doOperate()
    {
        TCPlayer player = Singleton<TCPlayerManager>.Instance.player;
        // Use fails when the player is dead or stamina is already full.
        if( player.alive == false || player.combat.sta == player.combat.staMax )
            return false;

        int r = m_MinSta;
        if( m_MinSta != m_MaxSta )
        {            
            // Unity's int Range excludes the max, so "2|6" yields 2 to 5; anything other than two
            // parts leaves both at 0 and adds nothing.
            r = UnityEngine.Random.Range(m_MinSta, m_MaxSta);
        }
        Singleton<TCPlayerManager>.Instance.player.combat.SetSta(player.combat.sta + r, true);

        return true;
    }
}
