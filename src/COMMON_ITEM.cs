/// <summary>
/// Ids of the common icons (Icon/Common/&lt;id&gt;).
/// </summary>
public class COMMON_ITEM
{
    public const int ITEM_GOLD = 1003;
}
