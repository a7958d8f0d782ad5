/// <summary>
/// 神符人击杀召唤
/// </summary>
public class TCItemEffect_10038 : TCItemEffect
{
    public TCItemEffect_10038(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCPillar targetPillar = targetPicker.target as TCPillar;
            // Succeeds only on the pillar with config id 103118 whose activeCondition is set; no
            // side effect and no log on failure.
            if (targetPillar != null && targetPillar.activeCondition != null && targetPillar.config.id == 103118)
            {
                return true;
            }
        }
        return false;
    }
}
