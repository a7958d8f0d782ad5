/// <summary>
/// 技能：金色火焰
/// 功能：直接消灭怪物，并附加灼烧属性
/// </summary>
public class TCItemEffect_10001 : TCItemEffect
{
    public TCItemEffect_10001(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        // A null target is treated as a picking error and logged, while a target that is not a
        // TCMonster just returns false with no log and no effect.
        if (targetPicker.target != null)
        {
            TCMonster targetMonster = targetPicker.target as TCMonster;
            if (targetMonster != null)
            {
                //对怪物造成伤害
                targetMonster.combat.Hurt(40, TCCommon.AttackType.Pure, null, item, null);
                //给怪物添加Buff
                TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1026);
                // Damage is dealt before the buff is queued, and each use creates its own buff
                // instance through the manager.
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(targetMonster, buff);
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            UnityEngine.Debug.LogError("技能TCItemEffect10001在选取目标时出错");
            return false;
        }
    }
}
