/*
 * Runs one cell of a lottery board. It builds or reuses a background, a border, an icon, an item
 * count and a gold icon with its text, and shows the ones that fit the cell's award. SetAwardData
 * looks up script data by id, sorts its first script into an award type, fills the icon and texts,
 * and picks the sprite the border flashes with. TriggerAward then flashes the border, runs the
 * award script after 2 s and stops the flash after 3 s. m_ScriptData and m_CellLottery are shared
 * by these steps, and m_ChildList holds every graphic whose alpha the fade methods change.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Game.Script;

/// <summary>
/// Initialze still adds an Image itself if GetComponent returns none.
/// </summary>
[RequireComponent(typeof(Image))]
public class TCCellLotteryDetail : MonoBehaviour
{
	/// <summary>
	/// GetAwardTypeByScript picks the value from the class of the first script in the cell's script
	/// data. None covers missing data and unknown script classes.
	/// </summary>
	public enum AwardType{
		None = 0,
		Gold = 1,
		Buff = 2,
		Monster = 3,
		Item = 4
	}

	protected AwardType m_AwardType;
	protected Image m_Background;
	protected Vector4 m_Border;
	protected Image m_BorderBg;
	protected Image m_Icon;
	protected Text m_ItemCount;
	protected Text m_GoldText;
	protected Image m_GoldIcon;
	protected Sprite m_IconSprite;
	/// <summary>
	/// OnSelect swaps the border between the plain and the selected sprite, and the flash
	/// alternates with the plain one.
	/// </summary>
	protected Sprite m_BorderSelectSprite;
	protected Sprite m_BorderSprite;
	/// <summary>
	/// This is the second frame of the border flash. SetAwardType picks it per award type, so it
	/// must run before TriggerAward.
	/// </summary>
	protected Sprite m_TriggerAwardSprite;

	protected TCScriptManager.ScriptData m_ScriptData;
	protected TCCellLottery m_CellLottery;
	/// <summary>
	/// Initialze fills this list with the background, border, icon, item count, gold icon and gold
	/// text. Hidden graphics are kept in the list too.
	/// </summary>
	protected List<Graphic> m_ChildList = new List<Graphic>();

	public AwardType awardType{
		get{ return m_AwardType;}}

	public float width{
		get{
			return rectTransform.rect.width;
		}
		set{
			SetWidth (value);
		}
	}

	public float height{
		get{
			return rectTransform.rect.height;
		}
		set{
			SetHeight (value);
		}
	}

	/// <summary>
	/// The anchors sit at the parent's top-left and the final pivot is the centre, so the setter
	/// treats value as the top-left corner. For example, width 100, height 80 and value (10, -20)
	/// give an anchored centre of (60, -60). The getter returns that centre, not the corner.
	/// </summary>
	public Vector2 position{
		get{ return rectTransform.anchoredPosition;}
		set{
			rectTransform.anchoredPosition = new Vector2(value.x + 0.5f * (width),value.y - 0.5f*(height));
		}
	}

	/// <summary>
	/// With anchorMin equal to anchorMax, sizeDelta is the rect size. The border is resized with
	/// the background so the two stay the same size.
	/// </summary>
	void SetWidth(float w)
	{
		rectTransform.sizeDelta = new Vector2(w, height);
		m_BorderBg.rectTransform.sizeDelta = new Vector2(w,height);
	}

	void SetHeight(float h)
	{
		rectTransform.sizeDelta = new Vector2(width, h);
		m_BorderBg.rectTransform.sizeDelta = new Vector2(width,h);
	}

	/// <summary>
	/// The background Image sits on this GameObject, so this is the cell's own RectTransform.
	/// </summary>
	public RectTransform rectTransform{
		get{ return m_Background.rectTransform;}
	}

	public void SetShow(bool b)
	{
		gameObject.SetActive (b);
	}

	void Awake()
	{
		Initialze ();
	}

	/// <summary>
	/// DestroyImmediate detaches each child at once, so GetChild(0) reaches the next child and the
	/// loop ends when childCount reaches zero.
	/// </summary>
	void OnDestroy()
	{
		while(transform.childCount>0)
		{
			DestroyImmediate(transform.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// Each child is found by name before one is made, so an object that already has these children
	/// is not given duplicates. Newly made children get their layout here, while reused ones keep
	/// theirs.
	/// </summary>
	protected virtual void Initialze()
	{
		m_Border = TCCell.border;

		m_Background = GetComponent<Image> ();
		if (m_Background == null) {
			m_Background = gameObject.AddComponent<Image> ();
		}
		// These lines set the anchors to the top-left corner. The pivot set here is overwritten
		// with the centre below, and the position setter depends on that centre pivot.
		m_Background.rectTransform.anchorMin = new Vector2 (0.0f, 1f);
		m_Background.rectTransform.anchorMax = new Vector2 (0.0f, 1f);
		m_Background.rectTransform.pivot = new Vector2 (0.0f, 1f);
		m_Background.color = Color.white;
		m_Background.type = Image.Type.Tiled;
		m_Background.sprite = TCIconManager.Instance.CreateCellBackgroundSprite ();
		m_Background.rectTransform.pivot = new Vector2 (0.5f, 0.5f);

		m_ChildList.Add (m_Background);

		//append border
		if (transform.FindChild ("BorderBg") == null) {
			GameObject obj = new GameObject ();
			obj.name = "BorderBg";
			obj.transform.SetParent (transform, false);
			m_BorderBg = obj.AddComponent<Image>();
			m_BorderBg.type = Image.Type.Sliced;
			m_BorderBg.rectTransform.anchoredPosition = new Vector2(0,0);
			m_BorderBg.rectTransform.sizeDelta = rectTransform.sizeDelta;
		}
		else
		{
			m_BorderBg = transform.FindChild("BorderBg").GetComponent<Image>();
		}

		// The border sprites are fetched only when one is missing, so sprites assigned earlier are
		// kept.
		if (m_BorderSprite == null || m_BorderSelectSprite == null) {
			m_BorderSprite = TCIconManager.Instance.CreateCellBorderSprite ();	
			m_BorderSelectSprite = TCIconManager.Instance.CreateCellBorderSelectSprite ();
		}
		m_BorderBg.sprite = m_BorderSprite;
		m_ChildList.Add (m_BorderBg);

		if (transform.FindChild ("Icon") == null) {
			GameObject obj = new GameObject ();
			obj.name = "Icon";
			obj.transform.SetParent (transform, false);
			m_Icon = obj.AddComponent<Image> ();
			m_Icon.rectTransform.anchoredPosition = new Vector2(0,0);
			m_Icon.rectTransform.sizeDelta = rectTransform.sizeDelta;
		}
		else
		{
			m_Icon = transform.FindChild("Icon").GetComponent<Image>();
		}
		// The icon, the count and the gold widgets start hidden. SetAwardType shows only the ones
		// the award type needs.
		m_Icon.gameObject.SetActive (false);
		m_ChildList.Add (m_Icon);

		if (transform.FindChild ("ItemCount") == null) {
			GameObject obj = new GameObject ();
			obj.name = "ItemCount";
			obj.transform.SetParent (transform, false);
			m_ItemCount = obj.AddComponent<Text> ();
			// The count's pivot and anchor are both at the bottom-right, so it sits 10 units in
			// from the right edge and 10 up from the bottom.
			m_ItemCount.rectTransform.anchoredPosition = new Vector2(-10,+10);
			m_ItemCount.rectTransform.sizeDelta = new Vector2 (30, 30);
			m_ItemCount.rectTransform.anchorMin = new Vector2 (1f, 0.0f);
			m_ItemCount.rectTransform.anchorMax = new Vector2 (1f, 0.0f);
			m_ItemCount.rectTransform.pivot = new Vector2 (1f, 0.0f);
			m_ItemCount.font = Font.CreateDynamicFontFromOSFont ("Arial", 26);
			m_ItemCount.fontSize = 26;
			m_ItemCount.alignment = TextAnchor.MiddleCenter;
			m_ItemCount.color = Color.white;
			// This text is overwritten by GetAwardTypeByScript whenever an Item award is set.
			m_ItemCount.text = "99";
		}
		else
		{
			m_ItemCount = transform.FindChild("ItemCount").GetComponent<Text>();
		}
		m_ItemCount.gameObject.SetActive (false);
		m_ChildList.Add (m_ItemCount);

		if (transform.FindChild ("GoldIcon") == null) {
			GameObject obj = new GameObject ();
			obj.name = "GoldIcon";
			obj.transform.SetParent (transform, false);
			m_GoldIcon = obj.AddComponent<Image> ();
			m_GoldIcon.rectTransform.anchorMin = new Vector2 (0.5f, 0.5f);
			m_GoldIcon.rectTransform.anchorMax = new Vector2 (0.5f, 0.5f);
			// The icon's right edge sits 20 units left of centre, and the gold text starts 10
			// units left of centre. The text therefore begins 10 units to the right of the icon's
			// edge.
			m_GoldIcon.rectTransform.pivot = new Vector2 (1f, 0.5f);
			m_GoldIcon.rectTransform.anchoredPosition = new Vector2(-20,0);
			m_GoldIcon.rectTransform.sizeDelta = new Vector2(30,30);
		}
		else
		{
			m_GoldIcon = transform.FindChild("GoldIcon").GetComponent<Image>();
		}
		m_GoldIcon.sprite = TCIconManager.Instance.CreateCommonItem (1003);
		m_GoldIcon.gameObject.SetActive (false);
		m_ChildList.Add (m_GoldIcon);


		if (transform.FindChild ("GoldText") == null) {
			GameObject obj = new GameObject ();
			obj.name = "GoldText";
			obj.transform.SetParent (transform, false);
			m_GoldText = obj.AddComponent<Text> ();
			m_GoldText.rectTransform.anchorMin = new Vector2 (0.5f, 0.5f);
			m_GoldText.rectTransform.anchorMax = new Vector2 (0.5f, 0.5f);
			m_GoldText.rectTransform.pivot = new Vector2 (0f, 0.5f);
			m_GoldText.rectTransform.anchoredPosition = new Vector2(-10,0);
			m_GoldText.font = Font.CreateDynamicFontFromOSFont ("Arial", 30);
			m_GoldText.fontSize = 26;
			m_GoldText.alignment = TextAnchor.UpperLeft;
			m_GoldText.color = Color.white;
			m_GoldText.text = "9999";
			// The fitter sizes the text rect to its content. With the left pivot, longer numbers
			// grow to the right.
			ContentSizeFitter fitter = m_GoldText.gameObject.AddComponent<ContentSizeFitter>();
			fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
			fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
		}
		else
		{
			m_GoldText = transform.FindChild("GoldText").GetComponent<Text>();
		}
		m_GoldText.gameObject.SetActive (false);
		m_ChildList.Add (m_GoldText);
	}

	/// <summary>
	/// Only the repeating flash is cancelled here, and ExcuteAwardScript or
	/// StopTriggerAwardAnimtion calls already scheduled by TriggerAward still run. m_ScriptData
	/// must be set before SetAwardType, because the Buff case re-reads its first script.
	/// </summary>
	public void SetAwardData(TCCellLottery cellLottery,int scriptId)
	{
		CancelInvoke ("TriggerAwardAnimtion");
		this.m_CellLottery = cellLottery;
		m_ScriptData = Singleton<TCScriptManager>.Instance.GetScriptData (scriptId);
		SetAwardType(GetAwardTypeByScript (m_ScriptData));
	}

	/// <summary>
	/// Every optional widget is hidden first, then the award type's set is shown. The flash sprite
	/// is variant 1 for Gold, Item and buffs of BuffType.Buff, and variant 2 for other buffs,
	/// Monster and None.
	/// </summary>
	protected void SetAwardType(AwardType type)
	{
		m_AwardType = type;
		m_Icon.gameObject.SetActive (false);
		m_ItemCount.gameObject.SetActive (false);
		m_GoldText.gameObject.SetActive (false);
		m_GoldIcon.gameObject.SetActive (false);
		switch (m_AwardType) {
		case AwardType.Buff:
			m_Icon.gameObject.SetActive (true);

			TCBuffConfig buffConfig = TCScriptCreateBuff.ParseBuffConfig(m_ScriptData.scripts[0].param);
			if(buffConfig.type == TCBuffCommon.BuffType.Buff)
			{
				m_TriggerAwardSprite = TCIconManager.Instance.CreateCellLotteryBorderSelectSprite_1();
			}else
			{
				m_TriggerAwardSprite = TCIconManager.Instance.CreateCellLotteryBorderSelectSprite_2();
			}
			break;
		case AwardType.Gold:
			m_GoldIcon.gameObject.SetActive (true);
			m_GoldText.gameObject.SetActive (true);
			m_TriggerAwardSprite = TCIconManager.Instance.CreateCellLotteryBorderSelectSprite_1();
			break;
		case AwardType.Item:
			m_Icon.gameObject.SetActive (true);
			m_ItemCount.gameObject.SetActive (true);
			m_TriggerAwardSprite = TCIconManager.Instance.CreateCellLotteryBorderSelectSprite_1();
			break;
		case AwardType.Monster:
			m_Icon.gameObject.SetActive (true);
			m_TriggerAwardSprite = TCIconManager.Instance.CreateCellLotteryBorderSelectSprite_2();
			break;
		default:
			m_TriggerAwardSprite = TCIconManager.Instance.CreateCellLotteryBorderSelectSprite_2();
			break;
		}
	}

	/// <summary>
	/// This method has side effects. It hides the icon first, then writes the gold text, the item
	/// count or the icon sprite for the matching script. Only scripts[0] is checked, and the type
	/// tests run in the order shown. Null data or an empty script list returns None with the icon
	/// hidden.
	/// </summary>
	public AwardType GetAwardTypeByScript(TCScriptManager.ScriptData scriptData)
	{
		SetIcon (null);
		if (scriptData == null || scriptData.scripts.Count== 0) {
			return AwardType.None;
		}
		TCScript script = scriptData.scripts [0].script;
		if (script is TCScriptCreateGold) {
			m_GoldText.text = TCScriptCreateGold.ParseValue(scriptData.scripts[0].param).ToString();
			return AwardType.Gold;
		} else if (script is TCScriptCreateItem) {
			int itemId = TCScriptCreateItem.ParseItemId (scriptData.scripts [0].param);
			TCItemConfig itemConfig = Singleton<TCItemManager>.Instance.GetItemConfig (itemId);
			SetIcon(Singleton<TCIconManager>.Instance.CreateItemSprite (itemConfig.type, itemConfig.icon));	
			m_ItemCount.text = TCScriptCreateItem.ParseItemCount(scriptData.scripts[0].param).ToString();
			return AwardType.Item;
		} else if (script is TCScriptCreateBuff) {
			TCBuffConfig buffConfig = TCScriptCreateBuff.ParseBuffConfig(scriptData.scripts[0].param);	
			SetIcon(Singleton<TCIconManager>.Instance.CreateBuffIconSprite (buffConfig.icon));	
			return AwardType.Buff;
		} else if (script is TCScriptCreateActor) {
			int actorId = TCScriptCreateActor.ParseActorId(scriptData.scripts[0].param);
			TCActorConfig actorConfig = Singleton<TCActorManager>.Instance.GetActorConfig (actorId);
			SetIcon(Singleton<TCIconManager>.Instance.CreateActorIconSprite (actorConfig.icon));	
			return AwardType.Monster;
		}

		return AwardType.None;
	}

	protected void ShowIcon(bool bShow)
	{
		m_Icon.gameObject.SetActive (bShow);
	}

	/// <summary>
	/// SetIcon only sizes and assigns the sprite and never activates the icon, so visibility stays
	/// with SetAwardType. A null sprite hides the icon instead.
	/// </summary>
	protected void SetIcon(Sprite sp)
	{
		if (sp == null) {
			m_Icon.gameObject.SetActive (false);
			return;
		}
		// This is the cell's size less a 10-unit margin. Its shorter side is compared with the
		// sprite's longer side.
		float width = this.width - 10f,height = this.height - 10f;
		float minSize = width;
		if (minSize > height) {
			minSize = height;
		}
		Vector2 textureSize = new Vector2 (sp.rect.width, sp.rect.height);
		float maxSize = textureSize.x;
		if (maxSize < textureSize.y) {
			maxSize = textureSize.y;
		}
		// Sprites smaller than the box keep their native size, and larger ones are scaled down
		// with their aspect ratio kept. For example, a 110×90 cell gives a box of 100×80, so
		// minSize is 80. A 160×120 sprite then has maxSize 160, scale 0.5 and size 80×60, while a
		// 64×48 sprite stays 64×48.
		if (minSize > maxSize) {
			m_Icon.rectTransform.sizeDelta = textureSize;
			m_Icon.sprite = sp;
		} else {
			float scale = minSize / maxSize;
			Vector2 iconSize = textureSize*scale;
			m_Icon.rectTransform.sizeDelta = iconSize;
			m_Icon.sprite = sp;
		}
	}

	/// <summary>
	/// Nothing happens without script data. For a CreateActor script, the actor's icon is first
	/// sent flying toward the target cell read from the script param. The three timers then start
	/// with the flash toggling every 0.2 s from now, the script running at 2 s and the flash
	/// stopping at 3 s.
	/// </summary>
	public void TriggerAward()
	{
		if (m_ScriptData != null) {
			if (m_ScriptData.scripts [0].script.GetScriptName () == "CreateActor") {
				int actorId = TCScriptCreateActor.ParseActorId (m_ScriptData.scripts [0].param);
				int cellId = TCScriptCreateActor.ParseCellId (m_ScriptData.scripts [0].param);
				TCCell cell = Singleton<TCChapterManager>.Instance.curChapter.curLevel.GetCell (cellId, false);
				TCActorConfig actorConfig = Singleton<TCActorManager>.Instance.GetActorConfig (actorId);
				// The fly animation is skipped when the actor config or the target cell can't be
				// found, but the timers below still start.
				if (actorConfig != null && cell != null) {
					Vector2 startPos = transform.TransformDirection(transform.position);
					Sprite sp = Singleton<TCIconManager>.Instance.CreateActorIconSprite (actorConfig.icon);
					TCMonsterEatOther.Create (startPos, cell.rectTransform, sp, cell.icon.rectTransform.sizeDelta, TCMonsterEatOther.ScaleModel.MinToMax, 0.03f, null, null);
				}
			}
			InvokeRepeating ("TriggerAwardAnimtion", 0f, 0.2f);
			Invoke ("ExcuteAwardScript", 2f);
			Invoke ("StopTriggerAwardAnimtion", 3f);
		}
	}

	public void OnSelect(bool b)
	{
		if (b) {
			m_BorderBg.sprite = m_BorderSelectSprite;
		} else {
			m_BorderBg.sprite = m_BorderSprite;
		}
	}

	/// <summary>
	/// This runs on the timer from TriggerAward. The follow-up calls happen only when ExcuteScript
	/// returns true for the lottery. A created actor is looked up by config id and passed to
	/// TriggerMonster. Gold and item scripts both call TriggerGold, and other scripts get no
	/// follow-up.
	/// </summary>
	public void ExcuteAwardScript()
	{
		if (m_ScriptData != null && m_ScriptData.ExcuteScript(m_CellLottery.lottery)) {
			if (m_ScriptData.scripts [0].script.GetScriptName () == "CreateActor") {
				//创建怪物
				int actorId = TCScriptCreateActor.ParseActorId (m_ScriptData.scripts [0].param);
				TCMonster monster = (TCMonster)Singleton<TCActorManager>.Instance.GetActorByConfigId (actorId);
				if (monster != null) {
					m_CellLottery.TriggerMonster (monster);
				}
			} else if (m_ScriptData.scripts [0].script.GetScriptName () == "CreateGold" || m_ScriptData.scripts [0].script.GetScriptName () == "CreateItem") {
				m_CellLottery.TriggerGold();
			}
		}
	}

	/// <summary>
	/// Each tick swaps between the trigger sprite and the plain border. If the selected sprite is
	/// showing, the first tick switches to the trigger sprite.
	/// </summary>
	private void TriggerAwardAnimtion()
	{
		if (m_BorderBg.sprite == m_TriggerAwardSprite) {
			m_BorderBg.sprite = m_BorderSprite;
		} else {
			m_BorderBg.sprite = m_TriggerAwardSprite;
		}
	}

	/// <summary>
	/// The plain border is restored even if the cell was selected. Ready is called only when the
	/// lottery's monster is null.
	/// </summary>
	private void StopTriggerAwardAnimtion()
	{
		CancelInvoke ("TriggerAwardAnimtion");
		m_BorderBg.sprite = m_BorderSprite;
		if (m_CellLottery.monster == null) {
			m_CellLottery.Ready ();
		}
	}

	//设置单元格的透明度
	public void FadeOutAnimation(float alpha)
	{
		// Only alpha changes, and each graphic keeps its own RGB. Hidden graphics are updated too,
		// so they show at the new alpha when they are enabled.
		foreach (Graphic child in m_ChildList) {
			Color temp = child.color;
			temp.a = alpha;
			child.color = temp;
		}
	}

	//设置单元格的透明度
	public void Reset()
	{
		// This restores full opacity on every graphic in m_ChildList and undoes FadeOutAnimation.
		foreach (Graphic child in m_ChildList) {
			Color temp = child.color;
			temp.a = 1;
			child.color = temp;
		}
	}
}
