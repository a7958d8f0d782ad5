/// <summary>
/// 击杀三兄长召唤
/// </summary>
public class TCItemEffect_10034 : TCItemEffect
{
    public TCItemEffect_10034(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCPillar targetPillar = targetPicker.target as TCPillar;
            // True only when the target is the pillar with config id 103123 and its
            // activeCondition is non-null; no state is changed.
            if (targetPillar != null && targetPillar.activeCondition != null && targetPillar.config.id == 103123)
            {
                return true;
            }
        }
        return false;
    }
}
