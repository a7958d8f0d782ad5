/// <summary>
/// 石头王 抛石技能
/// </summary>
public class TCItemEffect_50005 : TCItemEffect
{
    public TCItemEffect_50005(TCItemInstance item) : base(item)
    {
    }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCMonster targetMonster = targetPicker.target as TCMonster;
            // Buff 5002 goes only to a monster that is alive; a dead monster, a non-monster or a
            // null target returns false with no log.
            if (targetMonster != null && targetMonster.alive == true)
            {
                TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(5002);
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
