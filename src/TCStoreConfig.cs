/// <summary>
/// Store settings: the script run on buying, the gold cost and the purchase cap.
/// </summary>
public class TCStoreConfig : TCActorConfig{
    public int scriptId;
    public int gold;
    public int maxLevel;
}
