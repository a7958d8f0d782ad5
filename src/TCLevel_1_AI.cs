/// <summary>
/// On Initialize it registers with the player's combat as a listener for the Die action. It
/// unregisters from the player's combat when its own monster dies, so the subscription lasts only
/// as long as that monster. SetActive just defers to the base class, and the per-tick hook does
/// nothing.
/// </summary>
public class TCLevel_1_AI : TCMonsterAI, TCCombat.ICombatAction
{
    public TCLevel_1_AI(TCMonster monster, string param)
        : base(monster, param)
    {
    }

    public override void Initialize()
    {
        Singleton<TCPlayerManager>.Instance.player.combat.RegisterActionListener(TCCombat.CombatAction.Die, this);
    }

    public override void SetActive(bool b)
    {
        base.SetActive(b);
    }

    public override void OnMonsterDie()
    {
        Singleton<TCPlayerManager>.Instance.player.combat.UnregisterActionListener(this);
    }

    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        if (action == TCCombat.CombatAction.Die)
        {
        }
    }

    protected override void _onExcute()
    {
    }
}
