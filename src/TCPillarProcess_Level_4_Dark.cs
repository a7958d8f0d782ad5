/// <summary>
/// Level-4 pillar whose Stage_1 clicks add or remove buff 1440 on six listed monsters, with Stage_2
/// handled by the shared shape puzzle.
/// </summary>
public class TCPillarProcess_Level_4_Dark : TCPillarProcess_Level_4
{
    public TCPillarProcess_Level_4_Dark(TCPillar pillar)
        : base(pillar)
    {
        m_TargetMonsterIdList.Add(103094);
        m_TargetMonsterIdList.Add(103098);
        m_TargetMonsterIdList.Add(103101);
        m_TargetMonsterIdList.Add(103106);
        m_TargetMonsterIdList.Add(103109);
        m_TargetMonsterIdList.Add(103113);

        m_TargetBuffId = 1440;
    }
}
