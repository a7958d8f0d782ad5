/// <summary>
/// Level-4 pillar listing the same six monsters as the Dark pillar but toggling buff 1439 on them
/// in Stage_1, with Stage_2 shared.
/// </summary>
public class TCPillarProcess_Level_4_Light : TCPillarProcess_Level_4
{
    public TCPillarProcess_Level_4_Light(TCPillar pillar)
        : base(pillar)
    {
        m_TargetMonsterIdList.Add(103094);
        m_TargetMonsterIdList.Add(103098);
        m_TargetMonsterIdList.Add(103101);
        m_TargetMonsterIdList.Add(103106);
        m_TargetMonsterIdList.Add(103109);
        m_TargetMonsterIdList.Add(103113);

        m_TargetBuffId = 1439;
    }
}
