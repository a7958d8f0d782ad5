/// <summary>
/// Base for item-effect target pickers: it caches the effect and its item, subclasses set m_target
/// in OnPickActor, and IsPickFinish reports whether a pick succeeded.
/// </summary>
public abstract class TCItemEffectTargetPk
{
	protected TCActor m_target;
	
	//效果
	private TCItemEffect m_ItemEffect;
	public TCItemEffect itemEffect{
		get{ return m_ItemEffect; }
	}
	//道具
	private TCItemInstance m_Item;
	public TCItemInstance item{
		get{ return m_Item; }
	}
	
	public TCItemEffectTargetPk( TCItemEffect itemEffect, string param )
	{
		m_ItemEffect = itemEffect;
		m_Item = m_ItemEffect.item;
	}
	
	public TCActor target{
		get{
			return m_target;
		}
	}
	
	public abstract bool OnPickActor( TCActor actor );
	public abstract bool IsPickFinish();
}
