/*
 * Item effect that puts a shop on a random free cell of the current level's main room. doOperate
 * gathers cells with no actor, Invalid status and an id outside m_IgnoreCellIdList, asks
 * CreateStore for a shop whose actor does not yet exist, then converts the chosen cell and
 * attaches the shop.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class TCItemEffect_StoreScroll : TCItemEffect
{
	protected List<int> m_StoreId = new List<int>();
	protected List<int> m_IgnoreCellIdList = new List<int>();
	
	public TCItemEffect_StoreScroll(TCItemInstance item) :
		base(item)
	{	
		//初始化无法安置的格子
		m_IgnoreCellIdList.Add(100018);
		m_IgnoreCellIdList.Add(100040);
		m_IgnoreCellIdList.Add(101037);
		m_IgnoreCellIdList.Add(101041);
		m_IgnoreCellIdList.Add(101042);
		m_IgnoreCellIdList.Add(101047);
		m_IgnoreCellIdList.Add(101049);
		m_IgnoreCellIdList.Add(101060);
		m_IgnoreCellIdList.Add(101061);
		m_IgnoreCellIdList.Add(101063);
		m_IgnoreCellIdList.Add(101065);
		m_IgnoreCellIdList.Add(101068);
		m_IgnoreCellIdList.Add(101081);
		m_IgnoreCellIdList.Add(101082);
		m_IgnoreCellIdList.Add(101083);
		m_IgnoreCellIdList.Add(102054);
		m_IgnoreCellIdList.Add(102057);
		m_IgnoreCellIdList.Add(102061);
		m_IgnoreCellIdList.Add(102064);
		m_IgnoreCellIdList.Add(102067);
		m_IgnoreCellIdList.Add(102073);
		m_IgnoreCellIdList.Add(102097);
		m_IgnoreCellIdList.Add(102098);
		m_IgnoreCellIdList.Add(102099);
		m_IgnoreCellIdList.Add(102100);
		m_IgnoreCellIdList.Add(103024);
		m_IgnoreCellIdList.Add(103025);
		m_IgnoreCellIdList.Add(103042);
		m_IgnoreCellIdList.Add(103045);
		m_IgnoreCellIdList.Add(103089);
		m_IgnoreCellIdList.Add(103094);
		m_IgnoreCellIdList.Add(103098);
		m_IgnoreCellIdList.Add(103101);
		m_IgnoreCellIdList.Add(103106);
		m_IgnoreCellIdList.Add(103109);
		m_IgnoreCellIdList.Add(103113);
	}
	
    protected override bool doOperate()
    {
		//找到当前关卡中所有格子类型是空的格子
		TCRoom room = Singleton<TCChapterManager>.Instance.curChapter.curLevel.mainRoom;
		// Returns false when there is no room, no candidate store ids, no free cell or no shop
		// could be created.
		if( room != null && m_StoreId.Count > 0 )
		{
			List<int> canUseCellList = new List<int>();
			for( int i=0; i<room.cellList.Count; ++i )
			{
				TCCell cell = room.cellList[i];
				if( cell.actor == null && cell.status == TCActor.ActorStatus.Invalid && (!m_IgnoreCellIdList.Contains(cell.id)) )
				{
					// Stores indexes into room.cellList, not cell ids, so the pick below reads the
					// list directly.
					canUseCellList.Add( i );
				}
			}
			if( canUseCellList.Count > 0 )
			{
				TCStore newStore = CreateStore();
				if( newStore != null )
				{
					int index = UnityEngine.Random.Range(0,canUseCellList.Count);
					TCCell toCell = room.cellList[canUseCellList[index]];
					// ChangeType returns the replacement cell, so the shop is attached to newCell
					// rather than toCell.
					TCCell newCell = toCell.ChangeType(TCCell.CellType.Store);
					newCell.AttachActor(newStore);
					newStore.Initialize(true, true);
					return true;
				}
			}
		}
        return false;
    }
	
	private TCStore CreateStore()
	{
		//随机一个未释放的商店，然后再随机创建商店
		for( int k=m_StoreId.Count-1; k>0; --k )
		{
			// Fisher–Yates shuffle; the integer Random.Range excludes its upper bound, so j runs
			// 0..k, e.g. with three ids k takes 2 then 1.
			int j = UnityEngine.Random.Range(0, k+1);
			int tmp = m_StoreId[k];
			m_StoreId[k] = m_StoreId[j];
			m_StoreId[j] = tmp;
		}
		int rmdStoreId = 0;
		for( int i=0; i<m_StoreId.Count; ++i )
		{
			// The loop does not stop at a match, so the last id in shuffled order whose actor does
			// not yet exist wins.
			if( !Singleton<TCActorManager>.Instance.ActorIsExists(m_StoreId[i]) )
			{
				rmdStoreId = m_StoreId[i];
			}
		}
		// Ids not above zero count as no free store found.
		if( rmdStoreId > 0 )
		{
			TCStore store = Singleton<TCActorManager>.Instance.CreateActor( rmdStoreId, TCCell.CellType.Store ) as TCStore;
			return store;
		}
		return null;
	}
}
