/// <summary>
/// 功能：健康之种
/// </summary>
public class TCItemEffect_10030 : TCItemEffect
{
    public TCItemEffect_10030(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCPillar targetPillar = targetPicker.target as TCPillar;
            // True only for a pillar with config id 103151 whose activeCondition is set; nothing
            // is changed here, and any other target returns false.
            if (targetPillar != null && targetPillar.activeCondition != null && targetPillar.config.id == 103151)
            {
                return true;
            }
        }
        return false;
    }
}
