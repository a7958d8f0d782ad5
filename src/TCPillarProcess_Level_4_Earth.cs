/// <summary>
/// Level-4 pillar whose Stage_1 clicks add or remove buff 1433 on six listed monsters, with Stage_2
/// handled by the shared shape puzzle.
/// </summary>
public class TCPillarProcess_Level_4_Earth : TCPillarProcess_Level_4
{
    public TCPillarProcess_Level_4_Earth(TCPillar pillar)
        : base(pillar)
    {
        m_TargetMonsterIdList.Add(103070);
        m_TargetMonsterIdList.Add(103071);
        m_TargetMonsterIdList.Add(103080);
        m_TargetMonsterIdList.Add(103088);
        m_TargetMonsterIdList.Add(103089);
        m_TargetMonsterIdList.Add(103091);

        m_TargetBuffId = 1433;
    }
}
