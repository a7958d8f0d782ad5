/// <summary>
/// 功能：洗烟之火
/// </summary>
public class TCItemEffect_10009 : TCItemEffect
{
    public TCItemEffect_10009(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCMonster targetMonster = targetPicker.target as TCMonster;
            if (targetMonster != null)
            {
                TCBuffInstance buff = null;
                // The using item's own config id picks which buff to look for: item 1023 checks
                // buff 1032, 1025 checks 1033, 1026 checks 1034, and any other item id leaves buff
                // null.
                switch ( item.config.id )
                {
                    case 1023:
                        buff = Singleton<TCBuffQueue>.Instance.GetMonsterBuff(targetMonster, 1032);
                        break;
                    case 1025:
                        buff = Singleton<TCBuffQueue>.Instance.GetMonsterBuff(targetMonster, 1033);
                        break;
                    case 1026:
                        buff = Singleton<TCBuffQueue>.Instance.GetMonsterBuff(targetMonster, 1034);
                        break;
                }

                // 神殿女巫特殊处理
                if (targetMonster.config.id == 101055)
                {
                    // Only the monster with config id 101055 responds: a found buff is removed,
                    // otherwise the monster plays talk 1018 and receives buff 1035, and the use
                    // succeeds either way.
                    if (buff != null)
                    {
                        Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(targetMonster, buff, true);
                    }
                    else
                    {
                        targetMonster.OnTalk(1018, false, 8);
                        buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1035);
                        Singleton<TCBuffQueue>.Instance.AddMonsterBuff(targetMonster, buff);
                    }

                    return true;
                }
                else
                {
                    // Every other monster plays talk 1019 and the use fails, so the buff lookup
                    // above has no effect for it.
                    targetMonster.OnTalk(1019, false, 8);
                    return false;
                }
            }
        }
        else
        {
            UnityEngine.Debug.LogError("技能TCItemEffect10009在选取目标时出错");
        }
        return false;
    }
}
