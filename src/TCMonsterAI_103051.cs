/*
 * Boss behaviour that raises the level of buff 1408 on the boss each time one of five fixed
 * companion monsters dies. Initialize looks the companions up by config id and subscribes to their
 * Die events. Each death unsubscribes that companion and adds one buff level. The boss's own death
 * unsubscribes from whichever companions remain.
 */
using System.Collections.Generic;
using Game.BuffScript;
public class TCMonsterAI_103051 : TCMonsterAI, TCCombat.ICombatAction
{
    private TCNuHuoGongXingBuff m_Buff;
    public TCMonsterAI_103051(TCMonster monster, string param) : base(monster, param)
    {

    }
    /// <summary>
    /// Companions still alive and listened to; the list shrinks as they die.
    /// </summary>
    private readonly List<TCMonster> m_OtherMonsterList = new List<TCMonster>();

    public override void Initialize()
    {
        m_Buff =
                Singleton<TCBuffQueue>.Instance.GetMonsterBuff(monster, 1408).buffScript as TCNuHuoGongXingBuff;
        // Each lookup is cast to TCMonster and used right away in the loop below, so all five
        // companions must exist when Initialize runs.
        m_OtherMonsterList.Add(Singleton<TCActorManager>.Instance.GetActorByConfigId(103048) as TCMonster);
        m_OtherMonsterList.Add(Singleton<TCActorManager>.Instance.GetActorByConfigId(103059) as TCMonster);
        m_OtherMonsterList.Add(Singleton<TCActorManager>.Instance.GetActorByConfigId(103050) as TCMonster);
        m_OtherMonsterList.Add(Singleton<TCActorManager>.Instance.GetActorByConfigId(103069) as TCMonster);
        m_OtherMonsterList.Add(Singleton<TCActorManager>.Instance.GetActorByConfigId(103068) as TCMonster);
        foreach (var monster1 in m_OtherMonsterList)
        {
            monster1.combat.RegisterActionListener(TCCombat.CombatAction.Die, this);
        }
    }
    public override void OnMonsterDie()
    {
        foreach (var monster1 in m_OtherMonsterList)
        {
            monster1.combat.UnregisterActionListener(this);
        }
        m_OtherMonsterList.Clear();
    }
    public void OnCombatAction(
        TCCombat.CombatAction action,
        TCCombat actor,
        TCCombat target,
        int damage = 0)
    {
        if (action == TCCombat.CombatAction.Die)
        {
            // Only monster deaths count, and each companion is unsubscribed on death, so the level
            // rises by at most five.
            if (actor is TCCombatMonster)
            {
                TCMonster member = (actor as TCCombatMonster).monster;
                actor.UnregisterActionListener(this);
                m_OtherMonsterList.Remove(member);
                m_Buff.AddLevel();
            }
        }
    }
    protected override void _onExcute()
    {

    }
}
