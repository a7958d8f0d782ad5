/// <summary>
/// Partner AI for 102092, linked to 102091 and 102094. Initialize listens for UnderAttack on 102091
/// and for Attack on 102094, and sets feignDeath on its own monster. Whenever 102091 reports
/// UnderAttack, this monster attacks the player. On death, once both partners are absent or not
/// alive, it clears feignDeath and forces the real death of 102091 and then of itself.
/// </summary>
public class TCMonsterAI_102092 : TCMonsterAI, TCCombat.ICombatAction
{
    private TCMonster m_Monster_102091;
    private TCMonster m_Monster_102094;

    public TCMonsterAI_102092(TCMonster monster, string param)
        : base(monster, param)
    {
    }

    public override void Initialize()
    {
        m_Monster_102091 = Singleton<TCActorManager>.Instance.GetActorByConfigId(102091) as TCMonster;
        m_Monster_102094 = Singleton<TCActorManager>.Instance.GetActorByConfigId(102094) as TCMonster;


        if (m_Monster_102091 != null)
        {
            m_Monster_102091.combat.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);
        }

        if (m_Monster_102094 != null)
        {
            m_Monster_102094.combat.RegisterActionListener(TCCombat.CombatAction.Attack, this);
        }

        monster.feignDeath = true;
    }

    public override void SetActive(bool b)
    {
        base.SetActive(b);

    }

    public override void OnMonsterDie()
    {
        // A partner that is absent counts as not alive.
        if ((m_Monster_102091 == null || !m_Monster_102091.alive) && (m_Monster_102094 == null || !m_Monster_102094.alive))
        {
            // Each feignDeath flag is cleared just before its ForceDie, which undoes the flag set
            // during Initialize.
            if (m_Monster_102091 != null)
            {
                m_Monster_102091.feignDeath = false;
                m_Monster_102091.combat.ForceDie(false, true);
            }
            monster.feignDeath = false;
            monster.combat.ForceDie(false, true);
        }

        // Unregistering runs whether or not the group died, so even a feigned death stops this AI
        // from reacting to partner events.
        if (m_Monster_102091 != null)
        {
            m_Monster_102091.combat.UnregisterActionListener(this);
        }
        if (m_Monster_102094 != null)
        {
            m_Monster_102094.combat.UnregisterActionListener(this);
        }
    }

    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        if (action == TCCombat.CombatAction.UnderAttack)
        {
            if ((actor as TCCombatMonster).monster == m_Monster_102091)
            {
                monster.Attack(Singleton<TCPlayerManager>.Instance.player.combat, false);
            }
        }
        else if (action == TCCombat.CombatAction.Attack)
        {
        }
    }

    protected override void _onExcute() { }    
}
