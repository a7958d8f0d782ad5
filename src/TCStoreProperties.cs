/// <summary>
/// Mutable per-store state. level counts successful buys.
/// </summary>
public class TCStoreProperties{
    public int scriptId;
    public int spendGold;
    public int level;
    public int maxLevel;
}
