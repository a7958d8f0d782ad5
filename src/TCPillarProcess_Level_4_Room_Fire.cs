/// <summary>
/// Room pillar that gives buff 1437 to the player and to five listed monsters when selected, and
/// removes it when unselected.
/// </summary>
public class TCPillarProcess_Level_4_Room_Fire :TCPillarProcess_Level_4_Room
{
    public TCPillarProcess_Level_4_Room_Fire(TCPillar pillar) :base(pillar)
    {
        m_PlayerBuffId = 1437;
        m_MonsterBuffid = 1437;
        m_TargetMonsterIdList.Add(103028);
        m_TargetMonsterIdList.Add(103030);
        m_TargetMonsterIdList.Add(103034);
        m_TargetMonsterIdList.Add(103036);
        m_TargetMonsterIdList.Add(103037);
    }
}
