/// <summary>
/// Links this monster to actors 102092 and 102094 by listening to their combat actions. Initialize
/// listens for UnderAttack on each partner it finds, hooks CalDamage into 102092's damageFixed, and
/// sets feignDeath on its own monster. When 102092 reports UnderAttack, the reported damage is
/// dealt to this monster as Pure damage and its cell plays the hit reaction. When 102094 reports
/// UnderAttack, this monster attacks the player. On death it drops its listeners and the hook.
/// Then, once both partners are absent or not alive, it clears feignDeath and forces the real death
/// of this monster and of 102092.
/// </summary>
public class TCMonsterAI_102091 : TCMonsterAI, TCCombat.ICombatAction
{
    private TCMonster m_Monster_102092;
    private TCMonster m_Monster_102094;

    protected float m_Damage;

    public TCMonsterAI_102091(TCMonster monster, string param)
        : base(monster, param)
    {

    }

    public override void Initialize()
    {
        m_Monster_102092 = Singleton<TCActorManager>.Instance.GetActorByConfigId(102092) as TCMonster;
        m_Monster_102094 = Singleton<TCActorManager>.Instance.GetActorByConfigId(102094) as TCMonster;

        if (m_Monster_102092 != null)
        {
            m_Monster_102092.combat.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);

            m_Monster_102092.combat.damageFixed += CalDamage;
        }

        if (m_Monster_102094 != null)
        {
            m_Monster_102094.combat.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);
        }

        monster.feignDeath = true;
    }

    /// <summary>
    /// Takes half of the incoming value into m_Damage and returns the other half as damage, so
    /// 102092 receives only half of each hit; for example, value 80 gives m_Damage 40 and damage
    /// 40. value itself is not modified.
    /// </summary>
    private void CalDamage(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage)
    {
        m_Damage = 0.5f * value;
        damage = value - m_Damage;
    }

    public override void OnMonsterDie()
    {
        // The listeners and the damage hook come off first, so no further partner event reaches
        // this AI after its monster has gone down.
        if (m_Monster_102092 != null)
        {
            m_Monster_102092.combat.UnregisterActionListener(this);
            m_Monster_102092.combat.damageFixed -= CalDamage;
        }
        if (m_Monster_102094 != null)
        {
            m_Monster_102094.combat.UnregisterActionListener(this);
        }


        // A partner that is absent counts as not alive.
        if ((m_Monster_102092 == null || !m_Monster_102092.alive) && (m_Monster_102094 == null || !m_Monster_102094.alive))
        {
            monster.feignDeath = false;
            monster.combat.ForceDie(false,true);
            if (m_Monster_102092 != null)
            {
                m_Monster_102092.feignDeath = false;
                m_Monster_102092.combat.ForceDie(false, true);
            }
        }
        
    }

    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        if (action == TCCombat.CombatAction.UnderAttack)
        {
            if ((actor as TCCombatMonster).monster == m_Monster_102092)
            {
                monster.combat.Hurt(damage, TCCommon.AttackType.Pure, null, null, null);
                monster.monsterCell.UnderAttack();
            }
            else if ((actor as TCCombatMonster).monster == m_Monster_102094)
            {
                monster.Attack(Singleton<TCPlayerManager>.Instance.player.combat, false);
            }
        }
        else if (action == TCCombat.CombatAction.Die)
        {
            if (m_Monster_102094.combat == actor)
            {
                monster.combat.ForceDie(true,true);
            }
        }
    }

    protected override void _onExcute() { }  


    
}
