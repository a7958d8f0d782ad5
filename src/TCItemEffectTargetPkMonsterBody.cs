/*
 * Picks a dead monster in Finish status as an item effect's target, optionally limited to config
 * ids from a '|'-separated parameter; each OnPickActor call replaces m_target, so IsPickFinish
 * only reflects the latest attempt.
 */
using System;
using System.Collections.Generic;

public class TCItemEffectTargetPkMonsterBody : TCItemEffectTargetPk
{
	//目标
	private List<int> m_TargetIdList = new List<int>();
	
	public TCItemEffectTargetPkMonsterBody( TCItemEffect itemEffect, string param ) :
		base( itemEffect, param )
	{
		if( param != string.Empty )
		{
			string[] param_arr = param.Split(new char[]{'|'});
			foreach( string str in param_arr )
			{
				int oid = 0;
				if( int.TryParse(str, out oid) )
				{
					m_TargetIdList.Add(oid);
				}
			}
		}
	}
	
	public override bool OnPickActor( TCActor actor )
	{
		TCMonster pMonster = actor as TCMonster;
		// Mirrors the live-monster picker except for the state test: the monster must be not alive
		// and in Finish status.
		if( pMonster != null && pMonster.status == TCActor.ActorStatus.Finish && !pMonster.alive )
		{
			if( m_TargetIdList.Count > 0 )
			{
				if( m_TargetIdList.Contains( pMonster.config.id ) )
				{
					m_target = pMonster;
					return true;
				}
				m_target = null;
				return false;
			}
			else
			{
				m_target = pMonster;
				return true;
			}
		}
		m_target = null;
		return false;
	}
	
	public override bool IsPickFinish()
	{
		if( m_target != null )
		{
			return true;
		}
		return false;
	}
}
