public class TCItemConfig
{
	public int id;											//ID
	public string name;										//名称
	public TCItemCommon.ItemType type;						//类型
	public bool canDrop;									//可以掉落
	public int stackMax;									//堆叠最大
	public bool unique;										//唯一
	public bool expend;										//消耗品
	/// <summary>
	/// Base price; each instance rolls its own price from it.
	/// </summary>
	public int value;										//价格
	public int range;										//拾取范围
	public int lvLimit;										//等级限制
	public TCItemCommon.EquipQuality quality;				//品质
	public int equipmentId;									//装备的id
	public TCItemEffectConfig effectConfig;					//道具效果相关
	/// <summary>
	/// Raw parameter text for the effect, e.g. the '|'-separated monster ids the target pickers
	/// read.
	/// </summary>
	public string effectParam;								//道具效果参数
	public int icon;										//图标
	public string desc;										//描述
	/// <summary>
	/// Only Weapon, Clothes, Jewelry and Shoe count as equipment; Keys and scrolls do not.
	/// </summary>
	public bool IsEquip{
		get{ return type == TCItemCommon.ItemType.Clothes ||
		type == TCItemCommon.ItemType.Jewelry ||
		type == TCItemCommon.ItemType.Shoe ||
		type == TCItemCommon.ItemType.Weapon; }
	}
}
