/// <summary>
/// Level-4 pillar whose Stage_1 clicks add or remove buff 1431 on ten listed monsters; the shared
/// base class handles the Stage_2 shape puzzle, including line drawing, matching and reset.
/// </summary>
public class TCPillarProcess_Level_4_Fire : TCPillarProcess_Level_4
{
    public TCPillarProcess_Level_4_Fire(TCPillar pillar)
        : base(pillar)
    {
        m_TargetMonsterIdList.Add(103024);
        m_TargetMonsterIdList.Add(103025);
        m_TargetMonsterIdList.Add(103027);
        m_TargetMonsterIdList.Add(103042);
        m_TargetMonsterIdList.Add(103045);
        m_TargetMonsterIdList.Add(103046);
        m_TargetMonsterIdList.Add(103124);
        m_TargetMonsterIdList.Add(103162);
        m_TargetMonsterIdList.Add(103163);
        m_TargetMonsterIdList.Add(103164);

        m_TargetBuffId = 1431;
    }
}
