/// <summary>
/// 技能：祝福之火
/// </summary>
public class TCItemEffect_10003 : TCItemEffect
{
    public TCItemEffect_10003(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        // A null target is logged as an error; a non-monster target gets nothing and ends at the
        // final false.
        if (targetPicker.target != null)
        {
            TCMonster targetMonster = targetPicker.target as TCMonster;
            if (targetMonster != null)
            {
                //对怪物造成伤害
                targetMonster.combat.Hurt(50, TCCommon.AttackType.Pure, null, item, null);
                //给怪物添加BUFF
                TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1025);
                // This variant deals 50 pure damage before queuing its buff, and each use creates
                // a new buff instance.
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
