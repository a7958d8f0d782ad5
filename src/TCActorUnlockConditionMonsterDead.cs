/*
 * Unlock condition that is met when listed monsters die. The parameter holds monster config IDs
 * joined by '&' (all must die) or '|' (any one is enough), or a single ID; each resolved monster
 * gets a Die listener. The constructor throws when nothing resolves or the condition is already
 * satisfied, and Create turns that into null. Each death that is not feigned runs Check, whose
 * onCheck override shrinks the list and reports whether the unlock happens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TCActorUnlockConditionMonsterDead : TCActorUnlockCondition, TCCombat.ICombatAction
{
    protected enum RelationType
    {
        Single = 0,
        And = 1,
        Or = 2
    }

    private TCMonster m_TargetMonster;
    protected RelationType type;
    protected List<TCMonster> m_monsterList = new List<TCMonster>();
    /// <summary>
    /// '&amp;' is tested first, so "1&amp;2|3" counts as And, and "2|3" then fails to parse and is
    /// dropped. IDs that do not parse, or that do not resolve to a TCMonster, are skipped.
    /// </summary>
    public TCActorUnlockConditionMonsterDead(TCActor actor, string param, UnlockAction action)
        : base(actor, param, action)
    {
        string[] monsterIdArray = null;
        if (param.IndexOf('&') >= 0)
        {
            monsterIdArray = param.Split('&');
            this.type = RelationType.And;
        }
        else if (param.IndexOf('|') >= 0)
        {
            this.type = RelationType.Or;
            monsterIdArray = param.Split('|');
        }
        else
        {
            monsterIdArray = param.Split('&');
            this.type = RelationType.Single;
        }
        foreach (string strMonsterId in monsterIdArray)
        {
            int monsterId = 0;
            if (int.TryParse(strMonsterId, out monsterId))
            {
                TCMonster monster = Singleton<TCActorManager>.Instance.GetActorByConfigId(monsterId) as TCMonster;
                if (monster != null)
                {
                    monster.combat.RegisterActionListener(TCCombat.CombatAction.Die, this);
                    m_monsterList.Add(monster);
                }
            }
        }
        // bError stays true while the condition is still pending; false leads to Clear and the
        // throw below.
        bool bError = true;
        if (this.type == RelationType.Single)
        {
            if (m_monsterList.Count == 0)
            {
                // 解析错误
                bError = false;
            }
            else if (CheckActorStatus(m_monsterList[0]))
            {
                // 初始化时已经满足解锁条件，不用检查这一项
                bError = false;
            }
        }
        else if (this.type == RelationType.And)
        {
            if (m_monsterList.Count == 0)
            {
                // 解析错误
                bError = false;
            }
            else
            {
                // 检查初始化时是否已经满足解锁条件
                bError = false;
                // Any living monster keeps an And condition pending.
                foreach (TCMonster monster in m_monsterList)
                {
                    if (!CheckActorStatus(monster))
                    {
                        bError = true;
                        break;
                    }
                }
                if (bError)
                {
                    // Already-dead monsters are dropped, so the list empties only as the remaining
                    // ones die; for example, "3&5" with monster 3 already dead keeps only 5.
                    m_monsterList.RemoveAll(CheckActorStatus);
                }
            }
        }
        else if (this.type == RelationType.Or)
        {
            foreach (TCMonster monster in m_monsterList)
            {
                if (CheckActorStatus(monster))
                {
                    // 初始化时有一个怪死亡，就直接满足条件，不用检查这一项
                    bError = false;
                    break;
                }
            }
        }
        if (!bError)
        {
            // Clear unregisters every Die listener before the throw.
            Clear();
            throw new Exception();
        }
    }

    /// <summary>
    /// Returns null instead of an instance whenever the constructor throws.
    /// </summary>
    public static TCActorUnlockConditionMonsterDead Create(TCActor actor, string param, UnlockAction action)
    {
        try
        {
            return new TCActorUnlockConditionMonsterDead(actor, param, action);
        }
        catch
        {
            return null;
        }
    }

    protected static bool CheckActorStatus(TCMonster actor)
    {
        if (!actor.alive)
        {
            // 死亡
            return true;
        }
        return false;
    }

    /// 清理
    private void Clear()
    {
        foreach (TCMonster monster in m_monsterList)
        {
            monster.combat.UnregisterActionListener(this);
        }
        m_monsterList.Clear();
    }
    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        // The sending monster is stored before the action check so that onCheck can compare it
        // against the list.
        m_TargetMonster = (actor as TCCombatMonster).monster;
        if (action == TCCombat.CombatAction.Die && m_TargetMonster != null)
        {
            // A feigned death does not count toward the unlock.
            if (!m_TargetMonster.feignDeath)
            {
                Check();
            }
        }
    }

    protected override bool onCheck()
    {
        bool availableActor = false;

        // For "3&5": monster 3 dying leaves [5] and returns false, then 5 dying empties the list
        // and returns true. For Single or Or, the first listed death clears the list and returns
        // true, so later deaths match nothing.
        for (int i = 0; i < m_monsterList.Count; i++)
        {
            if (m_TargetMonster == m_monsterList[i])
            {
                if (type == RelationType.Or || type == RelationType.Single)
                {
                    availableActor = true;
                    m_monsterList.Clear();
                }
                else
                {
                    m_monsterList.Remove(m_TargetMonster);
                    if (m_monsterList.Count == 0)
                    {
                        availableActor = true;
                    }
                }
                break;
            }
        }

        return availableActor;
    }
}
