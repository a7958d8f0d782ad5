/// <summary>
/// Level-4 pillar whose Stage_1 clicks add or remove buff 1432 on six listed monsters, with Stage_2
/// handled by the shared shape puzzle.
/// </summary>
public class TCPillarProcess_Level_4_Water : TCPillarProcess_Level_4
{
    public TCPillarProcess_Level_4_Water(TCPillar pillar)
        : base(pillar)
    {
        m_TargetMonsterIdList.Add(103048);
        m_TargetMonsterIdList.Add(103050);
        m_TargetMonsterIdList.Add(103051);
        m_TargetMonsterIdList.Add(103059);
        m_TargetMonsterIdList.Add(103068);
        m_TargetMonsterIdList.Add(103069);

        m_TargetBuffId = 1432;
    }
}
