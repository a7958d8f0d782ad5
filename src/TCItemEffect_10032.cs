/// <summary>
/// 功能：猛伤之种
/// </summary>
public class TCItemEffect_10032 : TCItemEffect
{
    public TCItemEffect_10032(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCPillar targetPillar = targetPicker.target as TCPillar;
            // Returns true only for the pillar with config id 103157 whose activeCondition exists;
            // other or null targets fail silently.
            if (targetPillar != null && targetPillar.activeCondition != null && targetPillar.config.id == 103157)
            {
                return true;
            }
        }
        return false;
    }
}
