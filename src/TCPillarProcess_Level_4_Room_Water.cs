/// <summary>
/// Room pillar that gives buff 1438 to the player and to five listed monsters when selected, and
/// removes it when unselected.
/// </summary>
public class TCPillarProcess_Level_4_Room_Water : TCPillarProcess_Level_4_Room
{
    public TCPillarProcess_Level_4_Room_Water(TCPillar pillar)
        : base(pillar)
    {
        m_PlayerBuffId = 1438;
        m_MonsterBuffid = 1438;
        m_TargetMonsterIdList.Add(103056);
        m_TargetMonsterIdList.Add(103057);
        m_TargetMonsterIdList.Add(103063);
        m_TargetMonsterIdList.Add(103065);
        m_TargetMonsterIdList.Add(103066);
    }
}
