/// <summary>
/// Listens for UnderAttack on 102091 and 102092 while its monster lives; unlike its partners, it
/// does not set feignDeath on itself. When 102091 reports UnderAttack, this monster attacks the
/// player. When it dies, it unregisters from both partners and can force the pending death of
/// 102091.
/// </summary>
public class TCMonsterAI_102094 : TCMonsterAI, TCCombat.ICombatAction
{
    private TCMonster m_Monster_102091;
    private TCMonster m_Monster_102092;

    public TCMonsterAI_102094(TCMonster monster, string param)
        : base(monster, param)
    {
    }

    public override void Initialize()
    {
        m_Monster_102091 = Singleton<TCActorManager>.Instance.GetActorByConfigId(102091) as TCMonster;
        m_Monster_102092 = Singleton<TCActorManager>.Instance.GetActorByConfigId(102092) as TCMonster;

        if (m_Monster_102091 != null)
        {
            m_Monster_102091.combat.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);
        }

        if (m_Monster_102092 != null)
        {
            m_Monster_102092.combat.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);
        }
    }
   
    public override void OnMonsterDie()
    {
        if (m_Monster_102091 != null)
        {
            m_Monster_102091.combat.UnregisterActionListener(this);
            // 102091 keeps feignDeath set while its partners live. If it is already down when this
            // monster dies, its death is completed here instead of being left feigned.
            if (!m_Monster_102091.alive && m_Monster_102091.feignDeath)
            {
                m_Monster_102091.combat.ForceDie(true,true);
            }
        }

        if (m_Monster_102092 != null)
        {
            m_Monster_102092.combat.UnregisterActionListener(this);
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
            else if ((actor as TCCombatMonster).monster == m_Monster_102092)
            {
                if (m_Monster_102091.alive)
                {
                }
                
            }
        }
    }

    protected override void _onExcute() { }
}
