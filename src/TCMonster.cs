/*
 * A monster actor that combines a TCCombatMonster for stats and fighting, a list of AI
 * controllers, and buffs kept in TCBuffQueue. Initialize applies the starting buffs and sets up
 * the AIs before the base setup runs. Update ticks combat and runs every AI each frame. A click
 * makes the player attack and, if the monster survives, strike back. Die either finishes and
 * destroys the monster or, when it can reborn, only invalidates it; feignDeath keeps the monster
 * in place and suppresses invalidation and awards.
 */
using System;
using System.Collections.Generic;

public class TCMonster : TCActor
{
    protected List<TCBuffInstance> m_BuffList;
    public bool immuneInjury;

    /// <summary>
    /// While true, Invalid and TriggerAward do nothing, and Die keeps both the monster and its AI
    /// list.
    /// </summary>
    protected bool m_feignDeath;

    protected TCCombatMonster m_Combat;

	protected List<TCMonsterAI> m_AIList = new List<TCMonsterAI>();

    public TCMonster(TCActorConfig config) : base(config)
    {
        m_Combat = new TCCombatMonster();
        m_Combat.Initalize(this);
    }

    public List<TCBuffInstance> buffList
    {
        get
        {
            if (m_BuffList == null)
            {
                // Fetched lazily from TCBuffQueue by oid on first access.
                m_BuffList = Singleton<TCBuffQueue>.Instance.monsterBuffList(oid);
            }
            return m_BuffList;
        }
    }

    public bool feignDeath
    {
        get { return m_feignDeath; }
        set { m_feignDeath = value; }
    }

    public TCCombatMonster combat
    {
        get { return m_Combat; }
    }

    public bool alive
    {
        get { return combat.alive; }
    }

    public float hp
    {
        get { return combat.hp; }
    }

	public List<TCMonsterAI> ais
	{
		get { return m_AIList; }
	}

    public TCMonsterConfig config
    {
        get { return this.m_Config as TCMonsterConfig; }
    }
    
    public TCCellMonster monsterCell
    {
        get { return this.cell as TCCellMonster; }
    }

    public TCMonsterConfig monsterConfig
    {
        get { return config; }
    }

    override public void Initialize(bool autoUnlock, bool playEffect = true)
    {
        // Existing buffs are cleared before the '&'-separated ids are applied. For example, "3&7"
        // adds buffs 3 and 7; an id that cannot be parsed is logged and skipped.
        if (monsterConfig.initBuffId != string.Empty)
        {
            Singleton<TCBuffQueue>.Instance.ClearMonsterBuff(this, true);

            string[] ids = monsterConfig.initBuffId.Split('&');
            foreach (string id in ids)
            {
                int nId = 0;
                if (int.TryParse(id, out nId))
                {
                    TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(nId);
                    if (buff != null)
                    {
                        Singleton<TCBuffQueue>.Instance.AddMonsterBuff(this, buff);
                    }
                }
                else
                {
                    UnityEngine.Debug.LogError("解析对象" + config.id + "初始buff " + monsterConfig.initBuffId + "出错");
                }
            }
        }

		// AIs are initialized here only for monsters that cannot reborn.
		if (!combat.bCanReborn)
		{
			foreach (TCMonsterAI controller in ais)
			{
				controller.Initialize();
			}
		}

        // The base setup runs last, after the buffs and AIs are in place.
        base.Initialize(autoUnlock, playEffect);
    }

    override public bool UnlockActor()
    {
        if (base.UnlockActor())
        {
			foreach (TCMonsterAI controller in ais)
			{
				controller.SetActive(true);
			}
        }
        return false;
    }

    override public void LockActor()
    {
        base.LockActor();

		foreach (TCMonsterAI controller in ais)
		{
			controller.SetActive(false);
		}
    }

    public void CreateAIController(TCMonsterAI ai, bool bInitialize = false)
    {
        // Duplicates are ignored, and a phantasm monster never receives AI controllers.
        if (!m_AIList.Contains(ai) && !phantasm)
        {
            m_AIList.Add(ai);

            if (bInitialize)
            {
                ai.Initialize();
                ai.SetActive(true);
            }
        }
    }

    public void RemoveAIController(TCMonsterAI ai)
    {
        if (ai != null)
        {
            ai.SetActive(false);
            m_AIList.Remove(ai);
        }
    }

    /// <summary>
    /// Returns the first controller of type T, or null if there is none.
    /// </summary>
    public T GetAI<T>() where T : TCMonsterAI
    {
        foreach (TCMonsterAI ai in ais)
        {
            if (ai as T != null)
            {
                return ai as T;
            }
        }
        return null;
    }

    public void RemoveAllAiController()
    {
        foreach (TCMonsterAI controller in m_AIList)
        {
            controller.SetActive(false);
        }
        m_AIList.Clear();
    }

    override protected bool ClickedByPlayer(TCPlayer player)
    {
        bool res = false;

        if (player != null && status == ActorStatus.Unlock)
        {
            res = player.Attack(this);
            // The counterattack is marked as player-triggered, so Attack skips the cell's Attack
            // call.
            if (alive)
            {
                Attack(player.combat, true);
            }
        }

        return res;
    }

    override public void Update(float deltaTime)
    {
        base.Update(deltaTime);

        // The cell UI is refreshed only when combat.Update returns true.
        if (combat.Update(deltaTime))
        {
            if (cell != null)
            {
                cell.UpdateUI();
            }
        }
            
		for (int i = 0; i < ais.Count; i++)
		{
			ais[i].Excute();
		}
    }

    public void Reborn()
    {
        // Status and the alive flag are reset before Initialize runs again; combat.Reborn runs
        // after that.
        m_Status = ActorStatus.Unknow;

        combat.alive = true;

        Initialize(true, true);
        combat.Reborn();

        monsterCell.UpdateUI();

    }

    public virtual void Die(bool callAi = true)
    {
        // A monster that cannot reborn finishes, notifies its AIs and is destroyed. One that can
        // reborn only refreshes its cell and invalidates.
        if (!combat.bCanReborn)
        {
            Finish();

            if (callAi)
            {
                for (int i = 0; i < m_AIList.Count; i++)
                {
                    TCMonsterAI controller = m_AIList[i];
                    controller.OnMonsterDie();
                }

                // A feigned death keeps the AI controllers attached and active.
                if (!feignDeath)
                {
                    RemoveAllAiController();
                }
            }
            
            if (!feignDeath)
            {
                DestorySelf();
            }
        }
        else
        {
            cell.UpdateUI();
			Invalid();
        }
    }

    override public void Destory()
    {
        // Cleared first so that the feignDeath guards in Invalid and TriggerAward no longer apply.
        feignDeath = false;
        base.Destory();
    }

    override protected void Invalid()
    {
        if (!feignDeath)
        {
            for (int i = 0; i < m_AIList.Count; i++)
            {
                TCMonsterAI controller = m_AIList[i];
                controller.OnMonsterInvalid();
            }
            base.Invalid();
        }
    }

    override protected void TriggerAward()
    {
        if (!feignDeath && !phantasm)
        {
            // Exp and gold drop through the cell only when they are positive.
            if (combat.exp > 0)
            {
                monsterCell.OnThrowExp(combat.exp);
            }
            if (combat.gold > 0)
            {
                monsterCell.OnThrowGold(combat.gold);
            }

            base.TriggerAward();
        }
    }

    override public void Finish()
    {
        base.Finish();

        // Buffs are cleared after the base finish.
        Singleton<TCBuffQueue>.Instance.ClearMonsterBuff(this, true);
    }

    public void Attack(TCCombat enemy, bool triggerByPlayer = false)
    {
        if (combat.Attack(enemy, triggerByPlayer))
        {
            if (!triggerByPlayer)
            {
                // Passes false to the cell when the target is the player's combat, and true for
                // any other target.
                if (enemy == Singleton<TCPlayerManager>.Instance.player.combat)
                {
                    monsterCell.Attack(false);
                }
                else
                {
                    monsterCell.Attack(true);
                }
            }
        }
    }

}
