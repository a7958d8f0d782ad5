/// <summary>
/// Binds its monster to the actor with config id 101070, cast to TCEasterEgg. On Initialize, if
/// that actor exists and its status is Finish, it triggers the easter egg, and it sets its own
/// monster to feign death. When a monster using this AI dies, it looks up actors 101071 and 101077.
/// Only once each of them is absent or not alive does it destroy the stored 101070 actor. It then
/// clears feignDeath on each monster still present and forces its death, so the pair goes down
/// together.
/// </summary>
public class TCMonsterAI_101071_101077 : TCMonsterAI
{
    private TCEasterEgg m_Soup;

    public TCMonsterAI_101071_101077(TCMonster monster, string param)
        : base(monster, param)
    {


    }

    public override void Initialize()
    {
        m_Soup = Singleton<TCActorManager>.Instance.GetActorByConfigId(101070) as TCEasterEgg;

        if (m_Soup != null && m_Soup.status == TCActor.ActorStatus.Finish)
        {
            m_Soup.TriggerEasterEgg();
        }
        monster.feignDeath = true;
    }

    public override void OnMonsterDie()
    {
        TCMonster monster_A = Singleton<TCActorManager>.Instance.GetActorByConfigId(101071) as TCMonster;
        TCMonster monster_B = Singleton<TCActorManager>.Instance.GetActorByConfigId(101077) as TCMonster;

        if (monster_A == null || !monster_A.alive)
        {
            if (monster_B == null || !monster_B.alive)
            {
                Singleton<TCActorManager>.Instance.DestroyActor(m_Soup);

                if (monster_A != null)
                {
                    monster_A.feignDeath = false;
                    monster_A.combat.ForceDie(false, true);
                }

                if (monster_B != null)
                {
                    monster_B.feignDeath = false;
                    monster_B.combat.ForceDie(false, true);
                }
            }
        }
    }

    protected override void _onExcute() { }
}
