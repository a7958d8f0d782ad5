/// <summary>
/// Shared enums for combat and race.
/// </summary>
public class TCCommon {
    public enum AttackType {
        Physics,
		Pure
    }

    public enum Race{
        None,
        LostBody,
        LostSoul,
    }
}
