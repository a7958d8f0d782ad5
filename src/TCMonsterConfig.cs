/// <summary>
/// Monster config: combat stats, rewards, AI script name, '&amp;'-separated starting buff ids,
/// monster type and level.
/// </summary>
public class TCMonsterConfig : TCActorConfig
{
    public int hp;
    public int atk;
    public int def;
    public int regen;
    public int exp;
    public int gold;
    public string aiScript;
    public string initBuffId;
    public MonsterType monsterType;
    public int level;

    public enum MonsterType
    {
        BigBoss,
        Boss,
        Elite,
        Normal,
    }
}
