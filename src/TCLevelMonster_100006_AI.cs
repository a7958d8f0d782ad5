/// <summary>
/// When its monster dies, it calls monster.OnTalk(1026, true, 6f). Initialize and the per-tick hook
/// do nothing.
/// </summary>
public class TCLevelMonster_100006_AI : TCMonsterAI
{
    public TCLevelMonster_100006_AI(TCMonster monster, string param)
        : base(monster, param)
    {
    }

    public override void Initialize()
    {

    }
    public override void OnMonsterDie()
    {
        monster.OnTalk(1026, true, 6f);
    }

    protected override void _onExcute() { }
}
