/// <summary>
/// Buff category enum; CSV integers 0, 1 and 2 map to Debuff, Buff and Other, in that order.
/// </summary>
public class TCBuffCommon
{
    public enum BuffType
    {
        Debuff,
        Buff,
        Other
    }
}
