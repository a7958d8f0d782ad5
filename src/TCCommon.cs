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

    public enum BuffID{
        BossRedThigh = 3,
        SoulPower = 4,
        NoDeceiver = 5,
        Waiting = 11,
        Credit = 12,
        Uncredited = 13,
    }
}
