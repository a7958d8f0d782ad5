/*
 * Monster:
 * 101078 普通引路人
 * 101080 主厨
 * 101079 活力引路人
 * 101081 蘑菇
 * 101082 鸡肉
 * 101083 汤
 * 101088 空胡萝卜
 * 101089 胡萝卜汤
 * 101090 胡萝卜鸡
 * 101091 胡萝卜蘑菇
 * 
 * Buff
 * 1008  无法行动
 * 1010  增加伤害20%
 * 1027 造成伤害，回复生命
 * 1028 造成伤害，防御下降
 * 1029 减速20%，防御增加20%
 * 1030 减速并减免20%下次伤害
 * 1031 增加伤害20%，减免20%下次伤害
 * 
 * Food:
 * 101081 蘑菇 回复生命
 * 101082 鸡肉 防御下降
 * 101083 汤 减速防御提高
 * 
 * 饿了 会吃有buff的食物，没buff的不吃
 *      吃到已吃过的食物，饭量小了，再次吃到自己吃过的食物基本会饿, 但是会加buff
 * 
 * 血量 >90%
 *      不变，39 血量 < 90% 出现随机食物2份，当吃N个食物进入下一个阶段
 * 血量 < 60% 再出现新１份食物，吃食物的组合进入下一个阶段
 * 血量 < 30% 再出现新1份食物，吃食物的组合进入下一个阶段，没吃饱和没吃对（前两种balabala），打死
 */

//每加载这个地图都要调用一次初始化

public class TCPingingBossAI : TCMonsterAI, TCCombat.ICombatAction
{
	/// <summary>
	/// status1, status2 and status3 are entered at 90%, 60% and 30% HP; each entry places a new set
	/// of three foods.
	/// </summary>
	protected enum Status
	{
		status0,
		status1,
		status2,
		status3,
	}
	protected enum Food
    {
		/// <summary>
		/// None means no food was eaten in that phase.
		/// </summary>
		None,
		Mushroom,
		Soup,
		Chicken,
	}

	/// <summary>
	/// These cells first hold actors 101081, 101082 and 101083. Each refresh replaces them with the
	/// cells returned by ChangeType.
	/// </summary>
	TCCell m_Cell1;
	TCCell m_Cell2;
	TCCell m_Cell3;

	protected Status m_Status;
	/// <summary>
	/// True while a food set is on the board and unresolved. It blocks new phases in _onExcute and
	/// lets OnCombatAction resolve eating.
	/// </summary>
	protected bool m_RefreshFood;
	/// <summary>
	/// Foods eaten in status1 and status2. Entering status3 needs exactly one of them to be set.
	/// </summary>
	protected Food m_Status1Food;
	protected Food m_Status2Food;

	public TCPingingBossAI(TCMonster monster, string param)
        : base(monster, param)
    {
	}

	override public void Initialize()
    {
		// The three lookups are dereferenced directly, so Initialize must run while those actors
		// exist.
		m_Cell1 = TCActorManager.Instance.GetActorByConfigId(101081).cell;
		m_Cell2 = TCActorManager.Instance.GetActorByConfigId(101082).cell;
		m_Cell3 = TCActorManager.Instance.GetActorByConfigId(101083).cell;
	}

    override public void SetActive( bool b )
    {
        base.SetActive( b );
        if( b )
        {
            // UnderAttack is the only action listened for; it drives the eating in OnCombatAction.
            monster.combat.RegisterActionListener( TCCombat.CombatAction.UnderAttack, this );
        }
        else
        {
            monster.combat.UnregisterActionListener( this );
        }
    }

    override protected void _onExcute()
    {
        // The full-HP check comes before the refresh guard, so a reset happens even while food is
        // pending.
        if (m_Status != Status.status0 && monster.combat.hp == monster.combat.hpMax)
        {
            ResetStatus();
            return;
        }

        // While food is pending, no new phase starts. Thresholds crossed meanwhile are handled on
        // later calls, after the food resolves.
        if (m_RefreshFood)
        {
            return;
        }

        // The lowest threshold is checked first. Example: from status0 at 25% HP, this branch is
        // taken, but both foods are None, so nothing changes on that call.
        if (m_Status != Status.status3 && monster.combat.hp <= monster.combat.hpMax * 0.3f)
        {
            // Exactly one earlier phase must have eaten (an exclusive-or); with both or neither
            // set, status3 is never entered.
            if ((m_Status1Food == Food.None && m_Status2Food != Food.None) || (m_Status1Food != Food.None && m_Status2Food == Food.None))
            {
                m_Status = Status.status3;
                monster.OnTalk(1000, false, TCConfigLanguage.AIAttackTime);
                RefreshFood();
            }
        }
        else if( m_Status != Status.status2 && (m_Status == Status.status0 || m_Status == Status.status1) && monster.combat.hp <= monster.combat.hpMax * 0.6f)
        {
            m_Status = Status.status2;
            monster.OnTalk(1001, false, TCConfigLanguage.AIAttackTime);
            RefreshFood();
        }
        else if (m_Status != Status.status1 && m_Status == Status.status0 && monster.combat.hp <= monster.combat.hpMax * 0.9f)
        {
            m_Status = Status.status1;
            monster.OnTalk(1002, false, TCConfigLanguage.AIAttackTime);
            RefreshFood();
        }
    }

    /// <summary>
    /// Each cell has its actor detached, its type changed to EasterEgg and a new food actor
    /// attached. The guard stops a second set from appearing before the first resolves.
    /// </summary>
    void RefreshFood()
    {
        if( m_RefreshFood )
        {
            return;
        }

		m_Cell2.DetachActor();
		TCActor actor = TCActorManager.Instance.CreateActor(101090, TCCell.CellType.EasterEgg);
		// Storing ChangeType's return value keeps m_Cell2 pointing at the cell that holds the new
		// actor.
		m_Cell2 = m_Cell2.ChangeType(TCCell.CellType.EasterEgg);
		m_Cell2.AttachActor(actor);

		m_Cell3.DetachActor();
		actor = TCActorManager.Instance.CreateActor(101089, TCCell.CellType.EasterEgg);
		m_Cell3 = m_Cell3.ChangeType(TCCell.CellType.EasterEgg);
		m_Cell3.AttachActor(actor);

		m_Cell1.DetachActor();
		actor = TCActorManager.Instance.CreateActor(101091, TCCell.CellType.EasterEgg);
		m_Cell1 = m_Cell1.ChangeType( TCCell.CellType.EasterEgg );
		m_Cell1.AttachActor(actor);

		// The actors are initialized only after all three have been attached.
		m_Cell1.actor.Initialize(true);
		m_Cell2.actor.Initialize(true);
		m_Cell3.actor.Initialize(true);

		m_RefreshFood = true;
	}


    /// <summary>
    /// Any food actors still on the board are removed when the boss dies.
    /// </summary>
    override public void OnMonsterDie()
    {
		if( m_Cell1.actor != null )
        {
			TCActorManager.Instance.DestroyActor( m_Cell1.actor );
        }
		if( m_Cell2.actor != null )
        {
			TCActorManager.Instance.DestroyActor( m_Cell2.actor );
        }

		if( m_Cell3.actor != null )
        {
			TCActorManager.Instance.DestroyActor( m_Cell3.actor );
        }
    }

    /// <summary>
    /// Clears the phase, the recorded foods, the pending flag, every food actor and the boss's
    /// buffs.
    /// </summary>
    void ResetStatus()
    {
		m_Status = Status.status0;
		m_RefreshFood = false;
		m_Status1Food = Food.None;
		m_Status2Food = Food.None;
		if( m_Cell1.actor != null )
        {
			TCActorManager.Instance.DestroyActor( m_Cell1.actor );
        }
		if( m_Cell2.actor != null )
        {
			TCActorManager.Instance.DestroyActor( m_Cell2.actor );
        }
		if( m_Cell3.actor != null )
        {
            TCActorManager.Instance.DestroyActor( m_Cell3.actor );
        }

        TCBuffQueue.Instance.ClearMonsterBuff( monster, false );
	}

	#region ICombatAction implementation

    public void OnCombatAction( TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0 )
    {
        if (action == TCCombat.CombatAction.UnderAttack)
        {
			// Eating is resolved only while a food set is pending.
			if (m_Status != Status.status0 && m_RefreshFood)
			{
				bool finary = false;
				// Each phase has a second, lower trigger: status1 below 80%, status2 below 50%,
				// status3 below 20%. Example: with hpMax 1000 in status2, the boss eats once hp
				// drops under 500.
				if (m_Status == Status.status3 && monster.combat.hp < monster.combat.hpMax * 0.2f)
                {
                    finary = true;
                }
				else if (m_Status == Status.status2 && monster.combat.hp < monster.combat.hpMax * 0.5f)
				{
                    finary = true;
				}
				else if (m_Status == Status.status1 && monster.combat.hp < monster.combat.hpMax * 0.8f)
				{
                    finary = true;
				}


				if (finary)
				{
					// Cells are checked in order 1, 2, 3, and the first one at Unlock is eaten.
					// Cell 1 maps to Mushroom, cell 2 to Chicken and cell 3 to Soup.
					if (m_Cell1.status == TCActor.ActorStatus.Unlock)
                    {
						Eat(m_Cell1,Food.Mushroom);
                    }
					else if (m_Cell2.status == TCActor.ActorStatus.Unlock)
                    {
						Eat(m_Cell2,Food.Chicken);
                    }
					else if (m_Cell3.status == TCActor.ActorStatus.Unlock)
					{
						Eat(m_Cell3,Food.Soup);
					}
					else if (m_Status == Status.status2 && m_Status1Food == Food.None)
                    {
						monster.OnTalk(1003, true, TCConfigLanguage.AIAttackTime);
						ClearBuff();
						Singleton< TCBuffQueue >.Instance.AddMonsterBuff( monster, TCBuffManager.Instance.CreateBuffInstance(1008));
					}
					else if( m_Status == Status.status3 )
					{
						// In status3, with nothing unlocked and an earlier phase empty, buffs are
						// cleared and buff 1008 is applied.
						if( m_Status1Food == Food.None || m_Status2Food == Food.None )
                        {
                            monster.OnTalk(1004, true, TCConfigLanguage.AIAttackTime);
							ClearBuff();
							Singleton< TCBuffQueue >.Instance.AddMonsterBuff( monster, TCBuffManager.Instance.CreateBuffInstance(1008));
						}
					}

					// Cleared whether or not anything was eaten, which lets _onExcute advance to
					// the next phase.
					m_RefreshFood = false;
				}
			}
        }        
    }

	#endregion

    void ClearBuff()
    {
        TCBuffQueue.Instance.ClearMonsterBuff(monster, false);
    }

	/// <summary>
	/// Buffs are cleared first, so only the food's buff remains. All three food actors are then
	/// destroyed, so at most one food is eaten per set.
	/// </summary>
	void Eat( TCCell cell, Food food )
    {
        ClearBuff();
		if( m_Status == Status.status1 )
        {
			switch( food )
            {
			    case Food.Mushroom:
			    {
				    monster.OnTalk( 1005, true, TCConfigLanguage.AIAttackTime );
				    //processmessage
				    Singleton< TCBuffQueue >.Instance.AddMonsterBuff( monster, TCBuffManager.Instance.CreateBuffInstance(1027) );
				    break;
			    }
			    case Food.Soup:
			    {
				    monster.OnTalk( 1006, true, TCConfigLanguage.AIAttackTime );
				    //processmessage
					Singleton< TCBuffQueue >.Instance.AddMonsterBuff( monster, TCBuffManager.Instance.CreateBuffInstance(1029) );
				    break;
			    }
			    case Food.Chicken:
			    {
				    monster.OnTalk( 1007, true, TCConfigLanguage.AIAttackTime );
				    //processmessage
					Singleton< TCBuffQueue >.Instance.AddMonsterBuff( monster, TCBuffManager.Instance.CreateBuffInstance(1028) );
				    break;
			    }
            }

            // Recorded for ProcessStatus in later phases and for the status3 entry test.
            m_Status1Food = food;            
			TCMonsterEatOther.Create( cell, monster.cell, TCMonsterEatOther.ScaleModel.MaxToMin, 0.03f );
        }
        else if( m_Status == Status.status2 )
        {
			ProcessStatus(food, m_Status1Food);

			m_Status2Food = food;
			TCMonsterEatOther.Create( cell, monster.cell, TCMonsterEatOther.ScaleModel.MaxToMin, 0.03f );
        }
        else if (m_Status == Status.status3)
        {
			// status3 compares against whichever earlier phase ate, preferring the status1 food.
			Food status1food = m_Status1Food;
			if( status1food == Food.None )
            {
				status1food = m_Status2Food;
            }
			ProcessStatus(food, status1food);
			TCMonsterEatOther.Create( cell, monster.cell, TCMonsterEatOther.ScaleModel.MaxToMin, 0.03f );
        }

		if( m_Cell1.actor != null )
        {
			TCActorManager.Instance.DestroyActor( m_Cell1.actor );
        }
		if( m_Cell2.actor != null )
        {
			TCActorManager.Instance.DestroyActor( m_Cell2.actor );
        }
		if( m_Cell3.actor != null )
        {
			TCActorManager.Instance.DestroyActor( m_Cell3.actor );
        }
    }

	/// <summary>
	/// Picks a buff from the pair of food and lastFood. A repeated food gives 1011, 1012 or 1030;
	/// Soup and Chicken in either order give 1031; any other pair gives 1010. Example: Chicken
	/// after Soup plays talk 1010 and adds 1031.
	/// </summary>
	void ProcessStatus( Food food, Food lastFood )
	{
		// A Mushroom after any other food adds buff 1010 with no talk.
		if( food == Food.Mushroom )
		{
			if (lastFood == Food.Mushroom)
			{
				monster.OnTalk(1008, true, TCConfigLanguage.AIAttackTime);
				//processmessage
				Singleton< TCBuffQueue >.Instance.AddMonsterBuff( monster, TCBuffManager.Instance.CreateBuffInstance(1011) );
			}
			else
			{
				//processmessage
				Singleton< TCBuffQueue >.Instance.AddMonsterBuff( monster, TCBuffManager.Instance.CreateBuffInstance(1010) );
			}
		}
		else if( food == Food.Soup )
		{
			if (lastFood == Food.Soup)
			{
				monster.OnTalk(1009, true, TCConfigLanguage.AIAttackTime);
				//processmessage
				Singleton< TCBuffQueue >.Instance.AddMonsterBuff( monster, TCBuffManager.Instance.CreateBuffInstance(1012) );
			}
			else if (lastFood == Food.Chicken)
			{
				monster.OnTalk(1010, true, TCConfigLanguage.AIAttackTime);
				//processmessage
				Singleton< TCBuffQueue >.Instance.AddMonsterBuff( monster, TCBuffManager.Instance.CreateBuffInstance(1031) );
			}
			else
			{
				monster.OnTalk(1012, true, TCConfigLanguage.AIAttackTime);
				//processmessage
				Singleton< TCBuffQueue >.Instance.AddMonsterBuff( monster, TCBuffManager.Instance.CreateBuffInstance(1010) );
			}
		}
		else if( food == Food.Chicken )
		{
			if (lastFood == Food.Chicken)
			{
				monster.OnTalk(1011, true, TCConfigLanguage.AIAttackTime);
				//processmessage
				Singleton<TCBuffQueue>.Instance.AddMonsterBuff( monster, TCBuffManager.Instance.CreateBuffInstance(1030) );
			}
			else if (lastFood == Food.Soup)
			{
				monster.OnTalk(1010, true, TCConfigLanguage.AIAttackTime);
				//processmessage
				Singleton< TCBuffQueue >.Instance.AddMonsterBuff( monster, TCBuffManager.Instance.CreateBuffInstance(1031) );
			}
			else
			{
				monster.OnTalk(1012, true, TCConfigLanguage.AIAttackTime);
				//processmessage
				Singleton< TCBuffQueue >.Instance.AddMonsterBuff( monster, TCBuffManager.Instance.CreateBuffInstance(1010) );
			}
		}
	}
}
