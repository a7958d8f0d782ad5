/// <summary>
/// 石头精 抛石技能
/// </summary>
public class TCItemEffect_50004 : TCItemEffect
{
    public TCItemEffect_50004(TCItemInstance item) : base(item)
    {
    }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCMonster targetMonster = targetPicker.target as TCMonster;
            // Only a living monster gets buff 5001 and a true result; a dead or non-monster target
            // returns false, and a null target also returns false without any log.
            if (targetMonster != null && targetMonster.alive == true)
            {
                TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(5001);
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(targetMonster, buff);

                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }
}
