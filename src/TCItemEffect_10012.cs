/*
 * Gives the target monster one buff from the range 1231 to 1236, chosen by how many of the six
 * listed monsters other than the target are alive. The list is filled once in the constructor and
 * read on every use.
 */
using System.Collections.Generic;

/// <summary>
/// 技能：造牙者之火
/// </summary>
public class TCItemEffect_10012 : TCItemEffect
{
    private List<int> m_MonsterIdList = new List<int>();
    public TCItemEffect_10012(TCItemInstance item) : base(item) 
    {
        m_MonsterIdList.Add( 102103 );
        m_MonsterIdList.Add( 102104 );
        m_MonsterIdList.Add( 102105 );
        m_MonsterIdList.Add( 102106 );
        m_MonsterIdList.Add( 102107 );
        m_MonsterIdList.Add( 102108 );
    }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCMonster targetMonster = targetPicker.target as TCMonster;
            if (targetMonster != null)
            {
                int count = 0;

                // 因为不重复，所以直接相加
                foreach(int id in m_MonsterIdList)
                {
                    // The target's own id is skipped, so when the target is one of the six, at
                    // most five others can be counted.
                    if( id != targetMonster.config.id )
                    {
                        TCMonster m = Singleton<TCActorManager>.Instance.GetActorByConfigId(id) as TCMonster;
                        if( m != null && m.alive )
                            ++count;
                    }
                }

                // 先去掉属性
                for( int i = 1231; i <= 1236; ++ i )
                {
                    // Every buff in the range is removed first, so only the newly chosen one
                    // remains.
                    Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(targetMonster, i, true);
                }

                // Two living others give 1236 - 2 = 1234; with none alive the buff is 1236.
                int buffId = 1236 - count;

                TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(buffId);
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(targetMonster, buff);

                return true;
            }
        }
        else
        {
            UnityEngine.Debug.LogError("技能TCItemEffect10010在选取目标时出错");
        }
        return false;
    }

    protected virtual void Invalid()
    {
    }
}
