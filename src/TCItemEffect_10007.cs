/// <summary>
/// 技能：黄色虚化术
/// </summary>
public class TCItemEffect_10007 : TCItemEffect
{
    public TCItemEffect_10007(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCEasterEgg targetEgg = targetPicker.target as TCEasterEgg;
            // Succeeds only for an easter egg with this exact config id and a non-null
            // awardCondition; the method changes nothing itself and only reports whether the item
            // fits the target.
            if (targetEgg != null && targetEgg.awardCondition != null && targetEgg.config.id == 101070)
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
            UnityEngine.Debug.LogError("技能 TCItemEffect_10007 的作用目标类型错误");
        }
        return false;
    }
}
