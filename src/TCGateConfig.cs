/// <summary>
/// Gate config; roomId is the room that a click on the gate enters.
/// </summary>
public class TCGateConfig : TCActorConfig
{
    public int roomId;
}
