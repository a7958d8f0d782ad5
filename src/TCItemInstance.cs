using System;
using UnityEngine;

/// <summary>
/// 道具实例
/// </summary>
public class TCItemInstance
{
	
	private uint m_Oid;									//实例ID
	protected TCItemConfig m_Config;					//道具配置引用
	public int count;									//数量
	private int m_Value;								//价格
	public bool newItemMark = true;						//新物品标记
	public TCItemQueue.ItemPosition position;			//物品处于的位置
	
	/// <summary>
	/// -1 means no slot index has been assigned yet.
	/// </summary>
	public int index = -1;
	
	protected bool m_bDestroy;							//是否已经被销毁
	
	//道具效果
	protected TCItemEffect m_ItemEffect;				//道具效果

	public TCItemInstance( uint oid, TCItemConfig config )
	{
		m_Oid = oid;
		m_Config = config;
		// config must be non-null, since its value is read at once.
		m_Value = config.value;
		if( m_Value > 0 )
		{
			// Price is rolled between 80% of the base, truncated, and the full base, e.g. base 25
			// gives 20 to 25; a base of 0 or less is kept unchanged.
			int min = (int)(m_Value*0.8f);
			m_Value = UnityEngine.Random.Range(min,m_Value+1);
		}
		position = TCItemQueue.ItemPosition.All;
		count = 1;
		// The effect is created while the constructor is still running, so it receives an instance
		// whose position, count and value are already set.
		m_ItemEffect = Singleton<TCItemManager>.Instance.CreateItemEffect( this );
		m_bDestroy = false;
	}
	
	/// <summary>
	/// 销毁
	/// </summary>
	public void Destroy()
	{
		// Flag is set before the effect is destroyed; there is no guard against calling Destroy
		// twice.
		m_bDestroy = true;
		if( m_ItemEffect != null )
		{
			m_ItemEffect.Destroy();
		}
	}
	
	/// <summary>
	/// 实例ID
	/// </summary>
	public uint oid
	{
		get{ return m_Oid; }
	}
	
	/// <summary>
	/// 道具配置
	/// </summary>
	public TCItemConfig config
	{
		get{ return m_Config; }
	}
	
	/// <summary>
	/// 价格
	/// </summary>
	public int value
	{
		get{ return m_Value; }
	}
	
	/// <summary>
	/// 是否已经被销毁
	/// </summary>
	public bool bDestroy
	{
		get{ return m_bDestroy; }
	}
	
	/// <summary>
	/// 道具效果
	/// </summary>
	public TCItemEffect itemEffect
	{
		get{ return m_ItemEffect; }
	}
}
