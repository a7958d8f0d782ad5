/// <summary>
/// 功能：加速之种
/// </summary>
public class TCItemEffect_10031 : TCItemEffect
{
    public TCItemEffect_10031(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCPillar targetPillar = targetPicker.target as TCPillar;
            // Succeeds only on a pillar with config id 103154 and a non-null activeCondition; the
            // method itself has no side effect.
            if (targetPillar != null && targetPillar.activeCondition != null && targetPillar.config.id == 103154)
            {
                return true;
            }
        }
        return false;
    }
}
