/*
 * Boss behaviour in two phases driven by the boss's hp. Initialize looks up actors by fixed config
 * ids, keeping one cell as m_ChickenCell and four in m_CellList, each paired by index with one of
 * the four ids in m_MonsterIdList, and listens for the boss's Attack actions. When hp drops to 60%
 * of max, status1 turns the chicken cell into an EasterEgg, spawns monsters into empty cells,
 * initializes and unlocks them, and gives the boss a TCChickenBoysAI. When hp is back at max,
 * status0 returns and every other AI controller is removed.
 */
using System.Collections.Generic;

public class TCPingingLairdAI_2 : TCMonsterAI, TCCombat.ICombatAction
{
    protected enum Status
    {
        status0,
        status1,
    }

    protected Status m_Status;
    private TCCell m_ChickenCell;
    private List<int> m_MonsterIdList = new List<int>();
    private List<TCCell> m_CellList = new List<TCCell>();

    public TCPingingLairdAI_2(TCMonster monster, string param)
        : base(monster, param)
    {
    }

    public override void Initialize()
    {
        m_MonsterIdList.Add(101084);
        m_MonsterIdList.Add(101085);
        m_MonsterIdList.Add(101086);
        m_MonsterIdList.Add(101087);
        m_ChickenCell = Singleton<TCActorManager>.Instance.GetActorByConfigId(101048).cell;
        m_CellList.Add(Singleton<TCActorManager>.Instance.GetActorByConfigId(101041).cell);
        m_CellList.Add(Singleton<TCActorManager>.Instance.GetActorByConfigId(101042).cell);
        m_CellList.Add(Singleton<TCActorManager>.Instance.GetActorByConfigId(101047).cell);
        m_CellList.Add(Singleton<TCActorManager>.Instance.GetActorByConfigId(101049).cell);
        monster.combat.RegisterActionListener(TCCombat.CombatAction.Attack, this);
    }

    public override void OnMonsterDie()
    {
        // Stops listening, then destroys the actors in the four cells and in the chicken cell.
        monster.combat.UnregisterActionListener(this);
        foreach (TCCell cell in m_CellList)
        {
            if (cell.actor != null)
            {
                Singleton<TCActorManager>.Instance.DestroyActor(cell.actor);
            }
        }
        Singleton<TCActorManager>.Instance.DestroyActor(m_ChickenCell.actor);
    }

    protected override void _onExcute()
    {
        // Full hp ends status1.
        if (m_Status == Status.status1 && monster.combat.hp == monster.combat.hpMax)
        {
            m_Status = Status.status0;
            // Other controllers are copied out first, so removal iterates the copy rather than
            // monster.ais.
            List<TCMonsterAI> list = new List<TCMonsterAI>();
            foreach (TCMonsterAI ai in monster.ais)
            {
                if (ai != this)
                {
                    list.Add(ai);
                }
            }
            foreach (TCMonsterAI ai in list)
            {
                if (ai != null)
                {
                    monster.RemoveAIController(ai);
                }
            }
        }
        else if (m_Status != Status.status1 && m_Status == Status.status0 && monster.combat.hp <= monster.combat.hpMax * 0.6f)
        {
            // Fires once per stretch in status0: with hpMax 500 it triggers at hp 300 or less.
            m_Status = Status.status1;
            //激活鸡
            if (m_ChickenCell.type != TCCell.CellType.EasterEgg)
            {
                // The chicken cell is rebuilt only when it is not already an EasterEgg, so later
                // phase switches keep the existing one.
                if (m_ChickenCell.actor != null)
                {
                    Singleton<TCActorManager>.Instance.DestroyActor(m_ChickenCell.actor);
                }
                TCActor chicken = Singleton<TCActorManager>.Instance.CreateActor(101088, TCCell.CellType.EasterEgg);
                m_ChickenCell = m_ChickenCell.ChangeType(TCCell.CellType.EasterEgg);
                m_ChickenCell.AttachActor(chicken);
                chicken.Initialize(true, true);
            }
            bool newMonster = false;
            int i = 0;
            // i pairs each id with the cell at the same index; only cells without an actor get a
            // new monster, so surviving monsters are kept.
            foreach (int id in m_MonsterIdList)
            {
                if (m_CellList[i].actor == null)
                {
                    newMonster = true;
                    TCMonster monster = Singleton<TCActorManager>.Instance.CreateActor(id, TCCell.CellType.Monster) as TCMonster;
                    TCMonsterAI ai = Singleton<TCActorManager>.Instance.CreateMonsterAI(monster, "TCChickenBoysAI");
                    monster.CreateAIController(ai, false);
                    m_CellList[i].DetachActor();
                    m_CellList[i].AttachActor(monster);
                }
                i++;
            }
            // The spawn line is spoken only when at least one monster was created.
            if (newMonster)
            {
                monster.OnTalk(1017, false);
            }

            //激活土豆怪们
            bool feignDeath = false;
            // When the chicken cell's status is Finish, every cell's monster gets buff 1007.
            if (m_ChickenCell.status == TCActor.ActorStatus.Finish)
            {
                feignDeath = true;
            }
            foreach (TCCell cell in m_CellList)
            {
                // Every cell has an actor at this point, because the empty ones were filled above.
                cell.actor.Initialize(true, true);
                if (feignDeath)
                {
                    TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1007);
                    Singleton<TCBuffQueue>.Instance.AddMonsterBuff(cell.actor as TCMonster, buff);
                }
                if (cell.status == TCActor.ActorStatus.Unknow)
                {
                    cell.actor.UnknownUnlock();
                }
                if (cell.status != TCActor.ActorStatus.Unlock)
                {
                    cell.actor.UnlockActor();
                }
            }

            //自身添加攻击被动技能
            monster.CreateAIController(Singleton<TCActorManager>.Instance.CreateMonsterAI(monster, "TCChickenBoysAI"), true);
        }
    }

    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        // Reacts only to the boss's own attacks in status1, and skips the line while the boss is
        // already talking.
        if (action == TCCombat.CombatAction.Attack)
        {
            if (m_Status == Status.status1 && !monster.IsTalking)
            {
                monster.OnTalk(1016, false);
            }
        }
    }
}
