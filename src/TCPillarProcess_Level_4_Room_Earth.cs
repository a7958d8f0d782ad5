/// <summary>
/// Room pillar that gives buff 1441 to the player and to five listed monsters when selected, and
/// removes it when unselected.
/// </summary>
public class TCPillarProcess_Level_4_Room_Earth : TCPillarProcess_Level_4_Room
{
    public TCPillarProcess_Level_4_Room_Earth(TCPillar pillar)
        : base(pillar)
    {
        m_PlayerBuffId = 1441;
        m_MonsterBuffid = 1441;
        m_TargetMonsterIdList.Add(103073);
        m_TargetMonsterIdList.Add(103074);
        m_TargetMonsterIdList.Add(103076);
        m_TargetMonsterIdList.Add(103082);
        m_TargetMonsterIdList.Add(103083);
    }
}
