/// <summary>
/// Plain settings record for an actor. The condition and award strings are parsed later by the code
/// that uses them.
/// </summary>
public class TCActorConfig {
    public int id;
    public string name;
    public int icon;
    public int sound;
    public string desc;
    public string unknownCondition;
    public bool unlockBySkill;
    public string unlockCondition;
    public bool showAward;
    public string award;
    public string dialogue;
}
