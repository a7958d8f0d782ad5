/*
 * Runs a boss AI that cycles through four buff-backed statuses on a round counter and drops into
 * an invulnerable status when a hit would take it to 5% of max HP or below. Initialize subscribes
 * to the monster's own Round actions and hooks the damage pipeline. The damage hook stops
 * lethal-range hits at the threshold, unhooks itself and adds buff 1425. BreakInvincible leaves
 * that status and restarts the round count. _onExcute re-arms the hook once HP is full again.
 * AddMonsterBuff uses the current status buff to reach a list of other monsters and replace their
 * buffs.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.BuffScript;

public class TCFuryAI : TCMonsterAI, TCCombat.ICombatAction
{
    public enum Status
    {
        Status_0 = 0,
        Status_1 = 1,
        Status_2 = 2,
        Status_3 = 3,
        Status_4 = 4,
        Status_5 = 5,
    }   

    /// <summary>
    /// Starts at Status_0. OnCombatAction moves it among Status_1..Status_4. Only the damage hook
    /// sets Status_5, and only BreakInvincible leaves it.
    /// </summary>
    protected Status m_Status;
    /// <summary>
    /// Set when the 5% threshold fires and cleared only by ResetStatus. While set, the threshold
    /// check cannot fire again.
    /// </summary>
    protected bool m_bTriggerStatus5;

    public TCFuryAI(TCMonster monster, string param)
        : base(monster, param)
    {
    }

    /// <summary>
    /// Counts rounds in which this monster's own combat is the actor, including rounds spent in
    /// Status_5. Only BreakInvincible resets it to 0.
    /// </summary>
    protected int m_MonsterRound;

    public Status status
    {
        get { return m_Status; }
    }

    public override void Initialize()
    {
        monster.combat.RegisterActionListener(TCCombat.CombatAction.Round, this);
        // This subscription is removed when the threshold fires and added back in ResetStatus, so
        // the hook is attached only between those two points.
        monster.combat.damageFixed += DamageFixedDelegate;
    }

    public override void OnMonsterDie()
    {
    }

    public void DamageFixedDelegate(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item, TCBuffInstance buff, out float damage)
    {
        // Example: hpMax 1000 gives a threshold of 50. With hp 80, a hit of 40 leaves 40, which is
        // at or below 50, so this branch runs. A hit of 20 leaves 60 and passes through unchanged.
        if (m_Status != Status.Status_5 && !m_bTriggerStatus5 && monster.hp - value <= monster.combat.hpMax * 0.05f)
        {          
                // Unhooking here means later hits are not clamped until ResetStatus attaches the
                // hook again.
                monster.combat.damageFixed -= DamageFixedDelegate;
                ClearBuff();
                // Clamps the hit so HP lands exactly on 5% of max. Example: hpMax 1000, hp 80
                // gives damage 30 here.
                damage = monster.hp - monster.combat.hpMax * 0.05f;
                TCBuffInstance bi = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1425/*无敌*/);
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(monster, bi);
                m_Status = Status.Status_5;
                m_bTriggerStatus5 = true;          
        }
        else
        {
            damage = value;
        }
    }

    protected override void _onExcute()
    {
        // Polled each execution. Recovery to exactly full HP after a trigger is what re-arms the
        // threshold.
        if (m_bTriggerStatus5 && monster.combat.hp == monster.combat.hpMax)
        {
            ResetStatus(); 
	    }
    }

    private void ResetStatus()
    {                      
        m_bTriggerStatus5 = false;
        monster.combat.damageFixed += DamageFixedDelegate;
        ClearBuff();
    }

    private void ClearBuff()
    {
        Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster, 1425, true);   //移除无敌Buff
        Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster, 1426, true);   //移除风Buff
        Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster, 1427, true);   //移除火Buff
        Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster, 1428, true);   //移除水Buff
        Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster, 1429, true);   //移除地Buff
    }

    //设置魔神状态的状态
    private void SetStatus(Status status)
    {
        // Clearing all five buffs first leaves at most one status buff on the monster. The null
        // checks below avoid stacking a copy.
        ClearBuff();
        m_Status = status;
        if(status == Status.Status_1 )
        {
            if (Singleton<TCBuffQueue>.Instance.GetMonsterBuff(monster, 1426) == null)    //风
            {
                TCBuffInstance bi = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1426);
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(monster, bi);
            }
        }
        else if (status == Status.Status_2)
        {
            if (Singleton<TCBuffQueue>.Instance.GetMonsterBuff(monster, 1427) == null)     //火
            {
                TCBuffInstance bi = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1427);
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(monster, bi);
            }
        }
        else if (status == Status.Status_3)
        {
            if (Singleton<TCBuffQueue>.Instance.GetMonsterBuff(monster, 1428) == null)     //水
            {
                TCBuffInstance bi = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1428);
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(monster, bi);
            }
        }
        else if (status == Status.Status_4)
        {
            if (Singleton<TCBuffQueue>.Instance.GetMonsterBuff(monster, 1429) == null)     //地
            {
                TCBuffInstance bi = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1429);
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(monster, bi);
            }
        }
    }

    //破除魔神无敌
    public void BreakInvincible()
    {
        // Has no effect outside Status_5. Zeroing the counter means the next random status is
        // picked 10 own rounds later, not at the next multiple of 10 of the old count.
        if (status == Status.Status_5)
        {
            Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster, 1425, true);   //移除无敌Buff
            m_Status = Status.Status_0;
            m_MonsterRound = 0;
        }
    }

    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        // Die actions are received but do nothing.
        if (action == TCCombat.CombatAction.Die)
        {
        }
        else if (action == TCCombat.CombatAction.Round && actor == monster.combat)
        {
                m_MonsterRound++;
                if (m_Status == Status.Status_0)
                {
                    if (m_MonsterRound == 10)
                    {
                        // Unity's integer Random.Range excludes the upper bound, so this picks one
                        // of 1 to 4.
                        int status = UnityEngine.Random.Range(1, 5);
                        SetStatus((Status)status);                        
                    }
                }
                else if(m_Status != Status.Status_5)
                {
                    // Example: after the first pick at round 10, re-picks happen at 20, 30 and so
                    // on while the status is one of 1 to 4.
                    if (m_MonsterRound % 10 == 0)
                    {
                        int status = 0;
                        // The status starts at 0, so the loop rolls at least once. It repeats
                        // until the roll differs from the current status, so each re-pick changes
                        // the status.
                        while (status == 0 || status == (int)m_Status)
                        {
                            status = UnityEngine.Random.Range(1, 5);
                        }
                        SetStatus((Status)status);
                    }
                }                     
        }
    }

    // 添加其它魔神中Buff 
    public void AddMonsterBuff(int buffId)
    {
        // The target list comes from the script of the buff matching the current status. In
        // Status_0 or Status_5, or when that buff is absent, the list stays null and nothing is
        // changed.
        List<TCMonster> monsters = null;
        if (m_Status == Status.Status_1)    //风
        {
            TCBuffInstance st = Singleton<TCBuffQueue>.Instance.GetMonsterBuff(monster, 1426);
            if (st != null)
            {
                monsters = (st.buffScript as TCFuryBossWindBuff).monsterList;
            }
        }
        else if (m_Status == Status.Status_2)    //火
        {
            TCBuffInstance sb = Singleton<TCBuffQueue>.Instance.GetMonsterBuff(monster, 1427);
            if (sb != null)
            {
                monsters = (sb.buffScript as TCFuryBossFireBuff).monsterList;
            }
        }
        else if (m_Status == Status.Status_3)    //水
        {
            TCBuffInstance sbw = Singleton<TCBuffQueue>.Instance.GetMonsterBuff(monster, 1428);
            if (sbw != null)
            {
                monsters = (sbw.buffScript as TCFuryBossWaterBuff).monsterList;
            }
        }
        else if (m_Status == Status.Status_4)    //地
        {
            TCBuffInstance se = Singleton<TCBuffQueue>.Instance.GetMonsterBuff(monster, 1429);
            if (se != null)
            {
                monsters = (se.buffScript as TCFuryBossEarthBuff).monsterList;
            }
        }
        if (monsters == null)
        {
            return;
        }
        foreach (TCMonster m in monsters)
        {
            if (m != null && m.alive)
            {
                // Each living listed monster loses all its buffs and then gets a fresh instance of
                // buffId. Null or dead entries are skipped.
                Singleton<TCBuffQueue>.Instance.ClearMonsterBuff(m);
                TCBuffInstance sw = Singleton<TCBuffManager>.Instance.CreateBuffInstance(buffId);
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(m, sw);
            }
        }
    }
}
