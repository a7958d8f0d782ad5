/// <summary>
/// 灵魂追逐击杀召唤
/// </summary>
public class TCItemEffect_10036 : TCItemEffect
{
    public TCItemEffect_10036(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCPillar targetPillar = targetPicker.target as TCPillar;
            // Matches only the pillar with config id 103120 that has an activeCondition; the
            // method reports the match and changes nothing.
            if (targetPillar != null && targetPillar.activeCondition != null && targetPillar.config.id == 103120)
            {
                return true;
            }
        }
        return false;
    }
}
