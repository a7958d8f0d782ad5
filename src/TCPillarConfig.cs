/// <summary>
/// Pillar config: icons for both active states, the activation condition and the process name.
/// </summary>
public class TCPillarConfig : TCActorConfig
{
    public int activeSelectIcon;
    public int activeUnselectIcon;
    public string activeCondition;
    public string processScript;
}
