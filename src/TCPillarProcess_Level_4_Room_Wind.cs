/// <summary>
/// Room pillar that gives the player buff 1436 and five listed monsters buff 1442 when selected,
/// and removes both when unselected.
/// </summary>
public class TCPillarProcess_Level_4_Room_Wind: TCPillarProcess_Level_4_Room
{
    public TCPillarProcess_Level_4_Room_Wind(TCPillar pillar)
        : base(pillar)
    {
        m_PlayerBuffId = 1436;
        m_MonsterBuffid = 1442;
        m_TargetMonsterIdList.Add(103003);
        m_TargetMonsterIdList.Add(103005);
        m_TargetMonsterIdList.Add(103010);
        m_TargetMonsterIdList.Add(103012);
        m_TargetMonsterIdList.Add(103015);
    }
}
