/// <summary>
/// Level-4 pillar whose Stage_1 clicks add or remove buff 1434 on six listed monsters, with Stage_2
/// handled by the shared shape puzzle.
/// </summary>
public class TCPillarProcess_Level_4_Wind : TCPillarProcess_Level_4
{
    public TCPillarProcess_Level_4_Wind(TCPillar pillar)
        : base(pillar)
    {
        m_TargetMonsterIdList.Add(103002);
        m_TargetMonsterIdList.Add(103006);
        m_TargetMonsterIdList.Add(103013);
        m_TargetMonsterIdList.Add(103019);
        m_TargetMonsterIdList.Add(103022);
        m_TargetMonsterIdList.Add(103023);

        m_TargetBuffId = 1434;
    }
}
