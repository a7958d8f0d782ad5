/// <summary>
/// Task settings: stamina cost, progress per click, gold and exp ranges, and area id.
/// </summary>
public class TCTaskConfig : TCActorConfig{
	public int sta;
    public int progress;
	public int goldMin;
	public int goldMax;
	public int expMin;
	public int expMax;
    public int areaId;
}
