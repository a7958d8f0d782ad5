/// <summary>
/// 技能：黑色虚化术
/// </summary>
public class TCItemEffect_10008 : TCItemEffect
{
    public TCItemEffect_10008(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCEasterEgg targetEgg = targetPicker.target as TCEasterEgg;
            // True only for an easter egg whose config id matches and whose awardCondition is set;
            // no state is changed here, and any other target returns false.
            if (targetEgg != null && targetEgg.awardCondition != null && targetEgg.config.id == 101088)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            UnityEngine.Debug.LogError("技能 TCItemEffect_10008 的作用目标类型错误");
        }
        return false;
    }
}
