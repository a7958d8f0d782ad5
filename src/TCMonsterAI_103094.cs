/*
 * Linked-group behaviour for monsters that share damage, feign death instead of dying, and fall
 * together. Every instance adds itself to a static list when it is constructed. The player's hits
 * on one member are passed on to the others, first as pure damage and, once the group's total
 * health is below half, as counterattacks on the player under buff 1444. When every member has
 * feigned death, the whole group is force-killed and the level stage switches. If the player
 * leaves the fight, feigned members revive and the group resets, and the static lists persist
 * until OnMonsterInvalid clears them.
 */
using System.Collections.Generic;
using UnityEngine;

public class TCMonsterAI_103094 : TCMonsterAI, TCCombat.ICombatAction
{
    /// <summary>
    /// Shared by all instances, so the group is every instance constructed since the last clear.
    /// </summary>
    readonly static List<TCMonsterAI_103094> m_AllMonsterList = new List<TCMonsterAI_103094>();
    public TCMonsterAI_103094(TCMonster monster, string param) : base(monster, param)
    {
        m_AllMonsterList.Add(this);
    }
    /// <summary>
    /// Members currently feigning death; the group falls when this list matches m_AllMonsterList in
    /// size.
    /// </summary>
    private static readonly List<TCMonsterAI_103094> m_FeignDeathMonsterList = new List<TCMonsterAI_103094>();
    /// <summary>
    /// Defaults to Status1, the shared-damage phase.
    /// </summary>
    Status m_Status;
    public override void Initialize()
    {
        monster.feignDeath = true;
        // Damage from the player is divided by six, so a hit of 60 becomes 10; damage from other
        // sources passes through unchanged.
        monster.combat.damageFixed += DamageFixed;
        monster.combat.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);
        monster.combat.RegisterActionListener(TCCombat.CombatAction.FeignDeath, this);
    }
    public override void OnMonsterDie()
    {
    }
    public override void OnMonsterInvalid()
    {
        m_AllMonsterList.Clear();
        m_FeignDeathMonsterList.Clear();
    }
    private void Reset()
    {
        m_Status = Status.Status1;
        Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster, 1444, true);
    }
    private void DamageFixed(ref float value, TCCommon.AttackType attakcType, TCCombat enemy, TCItemInstance item,
        TCBuffInstance buff,
        out float damage)
    {
        if (enemy == Singleton<TCPlayerManager>.Instance.player.combat)
        {
            damage = value / 6;
        }
        else
        {
            damage = value;
        }
    }
    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        // Reacts only when the hit came from the player's combat.
        if (action == TCCombat.CombatAction.UnderAttack && target == Singleton<TCPlayerManager>.Instance.player.combat)
        {
            if (m_Status == Status.Status1)
            {
                foreach (var taCiAi in m_AllMonsterList)
                {
                    // Skips the member that was hit, which is the actor reporting the attack.
                    if (taCiAi.monster.combat != actor && taCiAi.monster.combat.alive)
                    {
                        // The passed-on damage goes through Hurt as Pure, with no attacker, item
                        // or buff attached.
                        taCiAi.monster.combat.Hurt(damage, TCCommon.AttackType.Pure, null, null, null);
                        taCiAi.monster.monsterCell.UnderAttack();
                    }
                }
            }
            else
            {
                foreach (var taCiAi in m_AllMonsterList)
                {
                    if (taCiAi.monster.combat != actor && taCiAi.monster.combat.alive)
                    {
                        taCiAi.monster.Attack(target, false);
                    }
                }
            }
        }
        else if (action == TCCombat.CombatAction.FeignDeath)
        {
            // The guard keeps a single entry per member even if FeignDeath fires again.
            if (!m_FeignDeathMonsterList.Contains(this))
            {
                m_FeignDeathMonsterList.Add(this);
            }
            if (m_FeignDeathMonsterList.Count == m_AllMonsterList.Count)
            {
                // Works on a copy of the group, so the loop does not depend on m_AllMonsterList
                // staying unchanged while members are killed.
                List<TCMonsterAI_103094> temp = new List<TCMonsterAI_103094>();
                temp.AddRange(m_AllMonsterList);
                foreach (var taCiAi in temp)
                {
                    taCiAi.monster.feignDeath = false;
                    taCiAi.monster.combat.ForceDie(false,true);
                }
                temp.Clear();
                TCPillarProcess_Level_4.SwitchStage();
                Singleton<TCChapterManager>.Instance.curChapter.levelContent.LockScrollPosition(new Vector2(0.55f, 0.5f));
            }
        }
    }
    protected override void _onExcute()
    {
        if (m_Status == Status.Status1)
        {
            float hpMax = 0;
            float hp = 0;
            foreach (var taCiAi in m_AllMonsterList)
            {
                hpMax += taCiAi.monster.combat.hpMax;
                hp += taCiAi.monster.combat.hp;
            }
            // Example: three members with 1000 max health each and 1400 health left in total is
            // under 1500, so every living member gets buff 1444 and switches to Status2.
            if (hp < hpMax * 0.5f)
            {
                foreach (var taCiAi in m_AllMonsterList)
                {
                    if (taCiAi.monster.alive)
                    {
                        var buffInstance = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1444);
                        Singleton<TCBuffQueue>.Instance.AddMonsterBuff(taCiAi.monster, buffInstance);
                        taCiAi.m_Status = Status.Status2;
                    }
                }
            }
        }
        // Leaving the fight revives the feigned members and returns every member to Status1
        // without buff 1444.
        if (Singleton<TCPlayerManager>.Instance.player.combat.bAwayFromFighting)
        {
            foreach (var ai in m_FeignDeathMonsterList)
            {
                ai.monster.Reborn();
            }
            m_FeignDeathMonsterList.Clear();
            foreach (var ai in m_AllMonsterList)
            {
                ai.Reset();
            }
        }
    }
    enum Status
    {
        Status1,
        Status2
    }
}
