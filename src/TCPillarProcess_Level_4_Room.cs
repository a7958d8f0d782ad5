/*
 * Toggles a pair of buffs for a room pillar. Selecting it gives the player one buff and each
 * cached monster another, while unselecting removes both by id. Any other status does nothing.
 */
using System.Collections.Generic;


public class TCPillarProcess_Level_4_Room : TCPillarProcess
{
    protected int m_PlayerBuffId;
    protected int m_MonsterBuffid;

    /// <summary>
    /// Config ids filled by subclass constructors, which run after this base constructor.
    /// </summary>
    protected List<int> m_TargetMonsterIdList = new List<int>();
    /// <summary>
    /// OnActivePillar fills this with the ids that resolve to monsters. Until then it stays empty,
    /// so earlier clicks affect only the player.
    /// </summary>
    protected List<TCMonster> m_TargetMonsterList = new List<TCMonster>();

    public TCPillarProcess_Level_4_Room(TCPillar pillar)
        : base(pillar)
    {
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void OnSwitchStatus()
    {
    }
    public override void OnClick()
    {
        if (pillarStatus == TCPillar.PillarStatus.ActiveSelect)
        {
            TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(m_PlayerBuffId);
            Singleton<TCBuffQueue>.Instance.AddPlayerBuff(buff, Singleton<TCPlayerManager>.Instance.player);

            foreach (var monster in m_TargetMonsterList)
            {
                var buff2 = Singleton<TCBuffManager>.Instance.CreateBuffInstance(m_MonsterBuffid);
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(monster, buff2);
            }
        }
        else if (pillarStatus == TCPillar.PillarStatus.ActiveUnselect)
        {
            Singleton<TCBuffQueue>.Instance.RemovePlayerBuff(m_PlayerBuffId, true);

            foreach (var monster in m_TargetMonsterList)
            {
                Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster, m_MonsterBuffid, true);
            }
        }
    }
    public override void OnActivePillar()
    {
        foreach (int monsterId in m_TargetMonsterIdList)
        {
            TCMonster monster = Singleton<TCActorManager>.Instance.GetActorByConfigId(monsterId) as TCMonster;
            if (monster != null)
            {
                m_TargetMonsterList.Add(monster);
            }
        }
    }
}
