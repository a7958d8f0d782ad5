public class TCItemCommon
{
	/// <summary>
	/// Config ids of the gold and silver key items.
	/// </summary>
	public const int goldKeyId = 2002;
	public const int sliverKeyId = 2001;
	
	public enum ItemType
	{
		SkillScrolls = 0,		//人物技能卷轴
		Weapon,					//武器
		Clothes,				//衣服
		Jewelry,				//珠宝
		Shoe,					//鞋类
		Keys,					//钥匙
		Normal,					//一般物体
		/// <summary>
		/// Used as a catch-all value, not a real item type.
		/// </summary>
		All,						//所有类型
		None
	};
	
	public enum EquipQuality
	{
		None,
		Normal,
		Rare,
		Epic,
		Legend
	}
}
