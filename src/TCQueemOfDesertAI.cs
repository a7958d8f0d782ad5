using UnityEngine;

public class TCQueemOfDesertAI : TCMonsterAI 
{
	public enum Status
	{
		HightAttack,
		HigthDeffend,
		HightRegen,
	}

	private Status m_CurStatus;

	protected TCBuffInstance	m_CurBuff;

	public TCQueemOfDesertAI(TCMonster monster,string param) : base(monster,param)
	{
		
	}

	public override void Initialize ()
	{

	}

	/// <summary>
	/// Each activation restarts at the attack phase and creates a fresh buff.
	/// </summary>
	public override void SetActive (bool b)
	{
		base.SetActive(b);

		if (b)
		{
			ActiveStatus(Status.HightAttack);
		}
	}
	///<summary>
	/// 怪物被杀死时的回调
	///</summary>
	public override void OnMonsterDie ()
	{
		
	}

	protected override void _onExcute ()
	{
		// Phases only advance one way: Attack, then Defend below 66% of max hp, then Regen below
		// 33%. With hpMax 300 the switches happen under 198 and 99 hp, one step per call.
		if (m_CurStatus == Status.HightAttack && monster.combat.properties.hpMax * 0.66f > monster.hp)
		{
			ActiveStatus(Status.HigthDeffend);
		}
		else if (m_CurStatus == Status.HigthDeffend && monster.combat.properties.hpMax * 0.33 > monster.hp)
		{
			ActiveStatus(Status.HightRegen);
		}
	}

	private void ActiveStatus (Status status)
	{
		m_CurStatus = status;

		switch (status)
		{
		case Status.HightAttack:
			m_CurBuff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1);
			break;
		case Status.HigthDeffend:
			// A null buff is skipped, so entering this phase without an earlier buff only creates
			// the new one.
			if (m_CurBuff != null)
			{
				Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster,m_CurBuff,true);
			}
			m_CurBuff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(2);
			break;
		case Status.HightRegen:
			if (m_CurBuff != null)
			{
				Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(monster,m_CurBuff,true);
			}
			m_CurBuff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(15);
			break;
		default:
			break;
		}
		Singleton<TCBuffQueue>.Instance.AddMonsterBuff(monster,m_CurBuff);
	}
}
