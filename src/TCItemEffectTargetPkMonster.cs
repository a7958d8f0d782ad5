/*
 * Picks a live monster in Unlock status as an item effect's target, optionally limited to config
 * ids from a '|'-separated parameter; every OnPickActor call overwrites m_target, so IsPickFinish
 * reflects only the latest attempt.
 */
using System;
using System.Collections.Generic;

public class TCItemEffectTargetPkMonster : TCItemEffectTargetPk
{
	//目标
	private List<int> m_TargetIdList = new List<int>();
	
	public TCItemEffectTargetPkMonster( TCItemEffect itemEffect, string param ) :
		base( itemEffect, param )
	{
		if( param != string.Empty )
		{
			string[] param_arr = param.Split(new char[]{'|'});
			foreach( string str in param_arr )
			{
				int oid = 0;
				// Unparsable parts are skipped, so "3|x|5" yields ids 3 and 5.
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
		if( pMonster != null && pMonster.status == TCActor.ActorStatus.Unlock && pMonster.alive )
		{
			// An empty id list accepts any qualifying monster.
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
