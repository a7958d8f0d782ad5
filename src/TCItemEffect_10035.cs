/// <summary>
/// 功能：玉米击杀召唤
/// </summary>
public class TCItemEffect_10035 : TCItemEffect
{
    public TCItemEffect_10035(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCPillar targetPillar = targetPicker.target as TCPillar;
            // Passes only for a pillar whose config id is 103119 and whose activeCondition is set;
            // a null target returns false without logging.
            if (targetPillar != null && targetPillar.activeCondition != null && targetPillar.config.id == 103119)
            {
                return true;
            }
        }
        return false;
    }
}
