/// <summary>
/// 技能：灵魂清洗之火
/// </summary>
public class TCItemEffect_10018 : TCItemEffect
{
    public TCItemEffect_10018(TCItemInstance item) : base(item) 
    {
    }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCMonster targetMonster = targetPicker.target as TCMonster;
            if (targetMonster != null)
            {
                // For config id 103088, the new buff 1424 is added before buff 1410 is removed.
                if (targetMonster.config.id == 103088)  // 魔符人
                {
                    TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance( 1424 );
                    Singleton<TCBuffQueue>.Instance.AddMonsterBuff(targetMonster, buff);
                    Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(targetMonster, 1410, true);
                } 
                else if (targetMonster.config.id == 103161) // 黄魂
                {
                    // For config id 103161, the target is forced to die, then the actor found with
                    // config id 103088 gets buff 1409 if it exists.
                    targetMonster.combat.ForceDie(true, true);

                    TCMonster m = Singleton<TCActorManager>.Instance.GetActorByConfigId(103088) as TCMonster;
                    if( m != null )
                    {
                        TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance( 1409 );
                        Singleton<TCBuffQueue>.Instance.AddMonsterBuff(m, buff);
                    }
                }

                // Any monster returns true, including ids that match neither branch and receive no
                // effect.
                return true;
            }
        }
        else
        {
            UnityEngine.Debug.LogError("技能TCItemEffect10017在选取目标时出错");
        }
        return false;
    }

    protected virtual void Invalid()
    {
    }
}
