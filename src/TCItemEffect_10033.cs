/// <summary>
/// 功能：防御之种
/// </summary>
public class TCItemEffect_10033 : TCItemEffect
{
    public TCItemEffect_10033(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCPillar targetPillar = targetPicker.target as TCPillar;
            // Only a pillar with config id 103160 and a set activeCondition passes; nothing else
            // happens here, and other targets return false.
            if (targetPillar != null && targetPillar.activeCondition != null && targetPillar.config.id == 103160)
            {
                return true;
            }
        }
        return false;
    }
}
