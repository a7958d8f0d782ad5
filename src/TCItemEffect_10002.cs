/// <summary>
/// 技能：黑色火焰
/// 功能：直接消灭怪物，并附加负面状态
/// </summary>
public class TCItemEffect_10002 : TCItemEffect
{
    public TCItemEffect_10002(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        // A null target logs an error; a target that is not a TCMonster skips both the damage and
        // the buff and falls through to the final false.
        if (targetPicker.target != null)
        {
            TCMonster targetMonster = targetPicker.target as TCMonster;
            if (targetMonster != null)
            {
                //对怪物造成伤害
                targetMonster.combat.Hurt(40, TCCommon.AttackType.Pure, null, item, null);
                //给怪物添加Buff
                TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1006);
                // The 40 pure damage comes first and the new buff second; only this path returns
                // true.
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(targetMonster, buff);
                return true;
            }
        }
        else
        {
            UnityEngine.Debug.LogError("技能TCItemEffect10001在选取目标时出错");
        }
        return false;
    }
}
