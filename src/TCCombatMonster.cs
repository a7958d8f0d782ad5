/*
 * Adds monster-specific combat: stats, exp, gold and level loaded from the monster config,
 * regeneration, and death handling that can feign death or wait for a reborn. Initalize fills the
 * base properties and hp from config, and Reborn calls it again, so later changes to base
 * properties are lost on reborn unless they are reapplied. Update replaces the base version and
 * drives regeneration through RegenStatus instead of easing in pending hp and stamina. Die and
 * ForceDie end either in a FeignDeath notification, which keeps listeners, or in base Die unless
 * reborn is allowed.
 */
using UnityEngine;

public class TCCombatMonster : TCCombat
{
    protected int m_Exp;
    protected int m_Gold;
    private TCMonster m_Monster;
    protected int m_Level;
    private bool m_bCanReborn;
    protected bool m_Reborning;

    #region 外部接口

    public TCCombatMonster()
        :base()
    {
    }

    public int exp
    {
        get
        {
            return m_Exp;
        }
    }

    public int gold
    {
        get
        {
            return m_Gold;
        }
    }

    public TCMonster monster
    {
        get
        {
            return m_Monster;
        }
    }

    public override int level
    {
        get
        {
            if (monster == null)
            {
                return 1;
            }
            return m_Level;
        }
    }

    public bool bCanReborn
    {
        get
        {
            return m_bCanReborn;
        }
        set
        {
            m_bCanReborn = value;
        }
    }

    /// <summary>
    /// Runs the same away-from-fight countdown as the base, plus a per-frame update of the monster
    /// cell while in combat unless regeneration is stopped. Pending hp and stamina from animated
    /// SetHp and SetSta are not eased in here.
    /// </summary>
    public override bool Update(float deltaTime)
    {
        if (!bAwayFromFighting)
        {
            if (m_ExternAwayFromFightSpendTime > 0)
            {
                m_ExternAwayFromFightSpendTime -= deltaTime;
                if (m_ExternAwayFromFightSpendTime <= 0)
                {
                    m_ExternAwayFromFightSpendTime = 0;
                }
            }
            else
            {
                m_AwayFromFightTimer += deltaTime;
                if (m_AwayFromFightTimer >= m_AwayFromFightSpendTime)
                {
                    bAwayFromFighting = true;
                }
            }

            if (monster != null && monster.monsterCell != null && !stopRegenStatus)
            {
                monster.monsterCell.UpdateAwayFromFigthing();
            }
        }

        return RegenStatus(deltaTime);
    }

    protected bool RegenStatus(float deltaTime)
    {
        // Runs only for a living monster below hpMax; it then returns true and notifies
        // HeathStatus listeners every frame.
        if (alive && m_hp < hpMax)
        {
            // While m_Reborning is set, hp is held at 0.
            if (m_Reborning)
            {
                m_hp = 0;
                OnUpdateProperties(CombatAttrType.HeathStatus);
                return true;
            }
            if (regenRatio > 0 && !stopRegenStatus)
            {
                if (!bAwayFromFighting)
                {
                    // In combat the rate per second is log base 2.5 of regen squared, times 11/20:
                    // regen 2.5 gives log of 6.25 = 2, so 1.1 hp per second.
                    m_hp += Mathf.Log(Mathf.Pow(regenRatio, 2), 2.5f) * 11f / 20 * deltaTime;
                }
                else
                {
                    // Out of combat the rate is 20% of hpMax per second, so an empty monster is
                    // full in 5 seconds.
                    m_hp += hpMax * 0.2f * deltaTime;
                }
            }
            m_hp = m_hp > properties.hpMax ? properties.hpMax : m_hp;
            OnUpdateProperties(CombatAttrType.HeathStatus);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public bool Initalize(TCMonster monster)
    {
        // The monster is stored before the config check, so it stays set even when false is
        // returned.
        m_Monster = monster;
        m_Round = 0;
        TCMonsterConfig config = monster.monsterConfig;
        if (config == null)
        {
            return false;
        }
        m_BaseProperties.hpMax = config.hp;
        m_BaseProperties.atk = config.atk;
        m_BaseProperties.def = config.def;
        m_BaseProperties.regen = config.regen;
        m_Exp = config.exp;
        m_Gold = config.gold;
        // Starts at full hp from the summed properties, so extern and buff hpMax count too.
        m_hp = properties.hpMax;
        m_Level = config.level;
        m_Alive = true;

        return true;
    }

    public void SetGold(int gold)
    {
        m_Gold = gold;
    }

    public void ResetGold()
    {
        m_Gold = monster.monsterConfig.gold;
    }

    public void SetExp(int exp)
    {
        m_Exp = exp;
    }

    public void ResetExp()
    {
        m_Exp = monster.monsterConfig.exp;
    }

    public void SetLevel(int level)
    {
        if (level > 0)
        {
            m_Level = level;
        }
    }

    /// <summary>
    /// Clears the reborn flags and combat state and reloads config values before Reborn listeners
    /// run, so they see the fresh stats.
    /// </summary>
    public override void Reborn()
    {
        m_bCanReborn = false;
        m_Reborning = false;
        bAwayFromFighting = true;
        Initalize(monster);
        base.Reborn();
    }

    public override void Die(TCCombat target, bool callListener = true)
    {
        if (alive)
        {
            m_Alive = false;
            m_Monster.Die();
            // A feigning monster only notifies FeignDeath listeners; base Die does not run, so its
            // listeners stay registered.
            if (monster.feignDeath)
            {
                FireAllActionListeners(CombatAction.FeignDeath, target);
            }
            else
            {
                m_Reborning = true;
                // A monster that may reborn skips base Die, so no Die listeners fire and its
                // listeners are kept for the reborn.
                if (!m_bCanReborn)
                {
                    base.Die(target, callListener);
                }
            }
        }
    }

    /// <summary>
    /// Works like Die but without the alive check; callAi is passed to the monster's Die, and
    /// callListener can silence both the FeignDeath and the Die notifications.
    /// </summary>
    public void ForceDie(bool callAi = true, bool callListener = true)
    {
        m_Alive = false;
        m_Monster.Die(callAi);
        if (monster.feignDeath)
        {
            if (callListener)
            {
                FireAllActionListeners(CombatAction.FeignDeath, null);
            }
        }
        else
        {
            m_Reborning = true;
            if (!m_bCanReborn)
            {
                base.Die(null, callListener);
            }
        }
    }

    protected override void NextRound()
    {
        if (alive)
        {
            base.NextRound();
            // Monster buffs run after the Round listeners.
            Singleton<TCBuffQueue>.Instance.RunMonsterBuff(monster);
        }
    }

    public override void OnUpdateBuffProperties()
    {
        base.OnUpdateBuffProperties();
        OnUpdateProperties(CombatAttrType.Buff);
        if (monster.cell != null)
        {
            monster.cell.UpdateUI();
        }
    }
    #endregion

    #region 内部接口
    public override void SetStatus(TCCombatProperty newAttr, TCCombatProperty oldAttr)
    {
        base.SetStatus(newAttr, oldAttr);
    }
    #endregion
}
