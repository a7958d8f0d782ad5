/*
 * Makes this monster retaliate for its group. It looks up five monsters by config id. While
 * active, it listens for UnderAttack on every one of them except itself, and it answers each such
 * event by attacking the player. Initialize must fill the list before SetActive(true), or no
 * listeners are registered.
 */
using System.Collections.Generic;
using UnityEngine;

public class TCChickenBoysAI : TCMonsterAI, TCCombat.ICombatAction
{
    protected Status m_Status;
    private List<TCMonster> m_MonsterList = new List<TCMonster>();

    public TCChickenBoysAI(TCMonster monster, string param) : base(monster, param)
    {

    }

    /// <summary>
    /// Each id is looked up once. The list keeps whatever the actor manager returns at that moment,
    /// which may include this monster itself.
    /// </summary>
    public override void Initialize()
    {
        TCMonster monster = Singleton<TCActorManager>.Instance.GetActorByConfigId(101040) as TCMonster;
        m_MonsterList.Add(monster);
        monster = Singleton<TCActorManager>.Instance.GetActorByConfigId(101084) as TCMonster;
        m_MonsterList.Add(monster);
        monster = Singleton<TCActorManager>.Instance.GetActorByConfigId(101085) as TCMonster;
        m_MonsterList.Add(monster);
        monster = Singleton<TCActorManager>.Instance.GetActorByConfigId(101086) as TCMonster;
        m_MonsterList.Add(monster);
        monster = Singleton<TCActorManager>.Instance.GetActorByConfigId(101087) as TCMonster;
        m_MonsterList.Add(monster);
    }

    public override void SetActive(bool b)
    {
        base.SetActive(b);
        if(b)
        {
            foreach(TCMonster monster in m_MonsterList)
            {
                // This monster is skipped, so only events on the other group members reach
                // OnCombatAction.
                if(monster != this.monster)
                {
                    monster.combat.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);
                }
            }
        }
        else
        {
            foreach(TCMonster monster in m_MonsterList)
            {
                if(monster != this.monster)
                {
                    monster.combat.UnregisterActionListener(this);
                }
            }
        }
    }

    public override void OnMonsterDie()
    {
    }

    /// <summary>
    /// The action, actor and target are ignored, so every callback from a registered member leads
    /// to the same attack on the current player.
    /// </summary>
    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        monster.Attack(Singleton<TCPlayerManager>.Instance.player.combat, false);
    }

    protected override void _onExcute()
    {
    }

    protected enum Status
    {
        status0,
        status1
    }
}
