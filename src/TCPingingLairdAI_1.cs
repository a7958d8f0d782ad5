/// <summary>
/// Gives a boss stepped buffs as its HP falls: at or below 70% it enters status1 with buff 1032, at
/// 50% status2 with 1033, and at 20% status3 with 1034. Each step clears the boss's buffs first, so
/// only the latest step's buff is active. Full HP in a later status, or the boss's own Unlock
/// action, calls ResetStatus. When no actor 101092 exists, ResetStatus kills any monster on the
/// cell of actor 101037 and places a new 101092 there, then clears buffs and returns to status0.
/// </summary>
public class TCPingingLairdAI_1 : TCMonsterAI, TCActor.IActorAction
{
	/*
	 * 打到一半少的时候，厨师回复bufff
	 * 打到1/5 2回合后消失 劣质威士忌
	 */

	protected enum Status
	{
		status0,
		status1,
		status2,
		status3,
	}

	protected Status m_Status;
	protected TCCell m_WineCell;

	public TCPingingLairdAI_1(TCMonster monster, string param)
        : base(monster, param)
    {
	}

	override public void Initialize()
	{
		m_WineCell = TCActorManager.Instance.GetActorByConfigId(101037).cell;
		monster.RegisterActionListener( TCActor.ActionType.Unlock, this );
	}

    override public void OnMonsterDie()
    {
		monster.UnregisterActionListener(this);
    }

	#region ActorAction implementation

    public void OnActorAction( TCActor cell, TCActor.ActionType type )
    {
		if( type == TCActor.ActionType.Unlock )
        {
			ResetStatus();
        }
    }

	#endregion

	override protected void _onExcute()
    {
		//玩家死亡或者挑战失败
		if( m_Status != Status.status0 && monster.combat.hp == monster.combat.hpMax )
        {
			ResetStatus();
        }
		else if( m_Status != Status.status3 && monster.combat.hp <= monster.combat.hpMax * 0.2f )
		{
            monster.OnTalk(1013, true, TCConfigLanguage.AIAttackTime);

            Singleton< TCBuffQueue >.Instance.ClearMonsterBuff( monster, false );
			TCBuffInstance buff = TCBuffManager.Instance.CreateBuffInstance(1034);
            Singleton< TCBuffQueue >.Instance.AddMonsterBuff( monster,  buff);
			m_Status = Status.status3;
		}
		else if( m_Status != Status.status2 && ( m_Status == Status.status0 || m_Status == Status.status1 ) && monster.combat.hp <= monster.combat.hpMax * 0.5f )
		{
            Singleton< TCBuffQueue >.Instance.ClearMonsterBuff( monster, false );
			TCBuffInstance buff = TCBuffManager.Instance.CreateBuffInstance(1033);
			Singleton< TCBuffQueue >.Instance.AddMonsterBuff( monster, buff);
            monster.OnTalk(1014, true, TCConfigLanguage.AIAttackTime);
			m_Status = Status.status2;
		}
		else if( m_Status != Status.status1 && m_Status == Status.status0 && monster.combat.hp <= monster.combat.hpMax * 0.7f )
		{
            Singleton< TCBuffQueue >.Instance.ClearMonsterBuff( monster, false ); 
			TCBuffInstance buff = TCBuffManager.Instance.CreateBuffInstance(1032);
			Singleton< TCBuffQueue >.Instance.AddMonsterBuff( monster,  buff);
			m_Status = Status.status1;
            monster.OnTalk(1015, true, TCConfigLanguage.AIAttackTime);
		}
    }

    void ResetStatus()
    {
		// If actor 101092 already exists, the cell is left as it is and only the buffs and status
		// are reset.
		if (TCActorManager.Instance.GetActorByConfigId(101092) == null)
		{
			TCMonster poison = TCActorManager.Instance.CreateActor(101092, TCCell.CellType.Monster) as TCMonster;
			if (poison != null)
			{
				// The current monster is killed, with the player's combat as the killer, before it
				// is detached.
				if (m_WineCell.actor != null && (m_WineCell.actor is TCMonster))
				{
					(m_WineCell.actor as TCMonster).combat.Die(TCPlayerManager.Instance.player.combat, true);
				}
				m_WineCell.DetachActor();
				m_WineCell.AttachActor(poison);
				poison.Initialize(true);
			}
		}
		TCBuffQueue.Instance.ClearMonsterBuff( monster, false );
		m_Status = Status.status0;
    }
}
