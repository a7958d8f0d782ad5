/*
 * A Unity UI grid cell component that shows one TCActor and relays pointer input to it. Awake
 * finds child images, effect players, the shake component, the damage display and audio objects by
 * name, or creates them. CreateCell and ChangeType produce the subclass that matches a CellType.
 * AttachActor pushes an actor onto a stack and refreshes the icon, award and lock UI, and
 * DetachActor pops it and restores the previous actor. Pointer events swap border sprites and
 * notify the cursor manager and the actor, and left clicks go either to item targeting or to
 * OnClick. Invoke timers called by method name drive border flashing, the border restore after a
 * click and the fade after Invalid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// 格子类
/// </summary>
[RequireComponent(typeof(Image))]
public class TCCell : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	/// <summary>
	/// CreateCell has a case for Empty through Gate only, so None and any other value yield a null
	/// cell.
	/// </summary>
	public enum CellType
	{
		Empty = 0,  //空白
		Monster = 1,//怪
		Task = 2,   //任务
		Store = 3,  //商店
		EasterEgg = 4,    //彩蛋
		Lottery = 5, //抽奖
		Pillar= 6,//柱子
		Gate = 7,//门
		None = 8,
	}
	/// <summary>
	/// Border inset shared by all cells, and only its x component is read. With 4 the damage
	/// background is 8 smaller than the cell in each dimension, so a 100x80 cell gets a 92x72
	/// damage background.
	/// </summary>
	protected static Vector4 m_Border = new Vector4(4,4,4,4);//边框大小

	/// <summary>
	/// 状态
	/// </summary>
	public TCActor.ActorStatus status
	{
		// With no actor attached this reports Invalid, so callers can test status without checking
		// actor for null.
		get
		{
			if (actor == null)
			{
				return TCActor.ActorStatus.Invalid;
			}
			return actor.status;
		}
	}

	protected TCActor m_Actor;

	/// <summary>
	/// actor
	/// </summary>
	public TCActor actor { get { return m_Actor; } }

	/// <summary>
	/// Every actor attached through AttachActor, newest on top; m_Actor is the top while any
	/// remain. DetachActor pops one and falls back to the one beneath.
	/// </summary>
	protected Stack<TCActor> m_ActorStack = new Stack<TCActor>();

	/// <summary>
	/// 宽度
	/// </summary>
	public float width
	{
		get
		{
			// The background Image sits on this GameObject, so this is the cell's own rect.
			return rectTransform.rect.width;
		}
		set
		{
			SetWidth(value);
		}
	}

	/// <summary>
	/// 高度
	/// </summary>
	public float height
	{
		get
		{
			return rectTransform.rect.height;
		}
		set
		{
			SetHeight(value);
		}
	}

	/// <summary>
	/// 大小
	/// </summary>
	public Vector2 size
	{
		get
		{
			return new Vector2(width, height);
		}
	}
	/// <summary>
	/// -1 means not yet assigned. The actorId setter fills it once from the first actor id, and
	/// later ids leave it unchanged.
	/// </summary>
	protected int m_Id = -1;

	/// <summary>
	/// 关卡中的id
	/// </summary>
	public int id
	{
		get
		{
			return m_Id;
		}
	}

	/// <summary>
	/// 位置
	/// </summary>
	public Vector2 position
	{
		get
		{
			return rectTransform.anchoredPosition;
		}
		set
		{
			SetPosition(value);
		}
	}

	/// <summary>
	/// Awake puts the pivot at the top-left corner and y grows upward, so the centre is right and
	/// down from position. For position (10, -20) and size 100x80 this gives (60, -60).
	/// </summary>
	public Vector2 midPosition
	{
		get
		{
			return new Vector2(position.x + width * 0.5f, position.y - height * 0.5f);
		}
	}

	/// <summary>
	/// 设置格子宽度，继承类要覆盖该函数
	/// </summary>
	protected virtual void SetWidth(float w)
	{
		// Needs Awake to have run, because it touches the border, the damage effect and, through
		// progress, the gray overlay. The new width is combined with the current height.
		rectTransform.sizeDelta = new Vector2(w, height);
		// Assigning progress to itself reruns its setter, so the gray overlay's fill is applied
		// again after the resize.
		progress = progress;
		m_BorderBg.rectTransform.sizeDelta = new Vector2(w, height);
        // Height here is still the old height, which is unchanged by a width change.
        m_DamageEffect.bg.rectTransform.sizeDelta = new Vector2(width - m_Border.x * 2, height - m_Border.x * 2);
	}

	/// <summary>
	/// 设置格子高度
	/// </summary>
	protected virtual void SetHeight(float h)
	{
		// Keeps the current width and resizes the border and the damage background to match.
		rectTransform.sizeDelta = new Vector2(width, h);
		m_BorderBg.rectTransform.sizeDelta = new Vector2(width, h);
        m_DamageEffect.bg.rectTransform.sizeDelta = new Vector2(width - m_Border.x * 2, height  - m_Border.x * 2);
	}

	/// <summary>
	/// 设置位置
	/// </summary>
	protected virtual void SetPosition(Vector2 pos)
	{
		rectTransform.anchoredPosition = new Vector2(pos.x, pos.y);
		// The shake component gets the new local position as its rest point, so a shake returns
		// the cell to where it now stands.
		shake.SetSourcePosition(rectTransform.localPosition);
	}

	/// <summary>
	/// 进度，用于开锁
	/// </summary>
	float m_fProgress;
	/// <summary>
	/// The stored value is capped at 1, and the gray overlay's horizontal fill follows the value
	/// that was assigned.
	/// </summary>
	public virtual float progress
	{
		get
		{
			return m_fProgress;
		}
		set
		{
			m_fProgress = value;
			m_fProgress = m_fProgress > 1 ? 1 : m_fProgress;
			m_IconGray.fillAmount = value;
		}
	}

	/// <summary>
	/// rectTransform
	/// </summary>
	public RectTransform rectTransform
	{
		// Every size and position property of the cell reads and writes through this transform.
		get
		{
			return m_Background.rectTransform;
		}
	}

	protected CellType m_Type;
	/// <summary>
	/// 类型
	/// </summary>
	public CellType type
	{
		get
		{
			return m_Type;
		}
	}

	/// <summary>
	/// Holds the id of the most recently assigned actor, while m_Id keeps the first one.
	/// </summary>
	protected int m_ActorId;

	/// <summary>
	/// actorId
	/// </summary>
	public int actorId
	{
		get
		{
			return m_ActorId;
		}
		set
		{
			// Besides storing the id, the setter renames the GameObject. A Monster cell given 12
			// becomes "Monster_12", or "Monster_p_12" while the current actor is a phantasm.
			m_ActorId = value;

			if (m_Id == -1)
			{
				m_Id = m_ActorId;
			}

			// AttachActor sets m_Actor before this setter runs, so the phantasm check sees the
			// newly attached actor.
			if (actor != null && actor.phantasm == true)
			{
				gameObject.name = m_Type.ToString() + "_p_" + value;
			}
			else
			{
				gameObject.name = m_Type.ToString() + "_" + value;
			}
		}
	}


	/// <summary>
	/// Found among the children or instantiated from a resource prefab in Awake.
	/// </summary>
	TCUMovie m_ClickEffect;
	/// <summary>
	/// 落子特效
	/// </summary>
	public TCUMovie clickEffect
	{
		get
		{
			return m_ClickEffect;
		}
	}

	/// <summary>
	/// Built from the same prefab as the click effect but named OtherEffectPlayer, so it can be
	/// found again by name.
	/// </summary>
	TCUMovie m_OtherEffectPlayer;

	/// <summary>
	/// 其他特效播放器
	/// </summary>
	public TCUMovie otherEffectPlayer { get { return m_OtherEffectPlayer; } }


	private TCDamageEffect m_DamageEffect;
    ///<summary>
    ///显示伤害
    ///</summary>
    public TCDamageEffect damageEffectShower { get { return m_DamageEffect; } }


	protected Image m_Icon;
	/// <summary>
	/// 头像图片
	/// </summary>
	public Image icon
	{
		get
		{
			return m_Icon;
		}
	}
	
	/// <summary>
	/// The sprite most recently applied by SetIcon.
	/// </summary>
	protected Sprite m_IconSprite;
	public Sprite iconSprite
	{
		get
		{
			return m_IconSprite;
		}
	}

	/// <summary>
	/// Dark copy of the icon that is filled horizontally according to progress.
	/// </summary>
	protected Image m_IconGray;
	protected Image m_Background;
	/// <summary>
	/// 带头像的背景
	/// </summary>
	public Image backgournd
	{
		get
		{
			return m_Background;
		}
	}
	protected Image m_BorderBg;
	Image[] m_AwardImages;
	Image m_LockImage;
	protected TCShake m_Shake;
	/// <summary>
	/// 抖动组件
	/// </summary>
	public TCShake shake { get { return m_Shake; } }

    /// <summary>
    /// 格子边框宽度
    /// </summary>
    public static Vector4 border { get { return m_Border; } }

	/// <summary>
	/// Shared by every cell and loaded only when either one is still unset.
	/// </summary>
	static Sprite m_BorderSprite;
	static Sprite m_BorderSelectSprite;


    /// <summary>
    /// FlashBorder clears this and FlashBorderStop sets it again. Clicks and pointer-enter are
    /// ignored while it is false.
    /// </summary>
    public bool canClick = true;
	/// <summary>
	/// 鼠标是否在格子内
	/// </summary>
	public bool pointInCell { get { return m_bMouseAbord; }}

	/// <summary>
	/// Set on pointer enter, cleared on exit and in Finish. It decides which border sprite to
	/// restore after a flash or a click.
	/// </summary>
	protected bool m_bMouseAbord = false;

	/// <summary>
	/// Turns an award script id into at most two icons, one for gold and one for an item, for the
	/// two award slots.
	/// </summary>
	public class Award{
		public class AwardData{
			public Sprite icon;
			public string desc;
			public AwardData()
			{
			}
            /// <summary>
            /// Drops the references so a cleared entry holds no sprite.
            /// </summary>
            public void Clear()
            {
                icon = null;
                desc = string.Empty;
            }
		}

		public Award()
		{
		}

		public List<AwardData> awardDatas = new List<AwardData>();
        public void Clear()
        {
            for (int ii = 0; ii < awardDatas.Count;++ii )
            {
                var t = awardDatas[ii];
                t.Clear();
            }
            awardDatas.Clear();
        }
		/// <summary>
		/// Null or empty input returns at once and leaves the previous list untouched. Otherwise
		/// the string must parse as an int script id, since int.Parse throws on anything else.
		/// </summary>
		public void ParseAwardScript(string scripts)
		{
			if (scripts == null || scripts == string.Empty)
			{
				return ;
			}
            awardDatas.Clear();
		    TCScriptManager.ScriptData scriptData = Singleton<TCScriptManager>.Instance.GetScriptData(int.Parse(scripts));
            Sprite itemSprite = null;
            Sprite goldSprite = null;
            foreach (var script in scriptData.scripts)
            {   
                // Only entries whose weight is 0 or whose selfWeight equals their weight count.
                // Later matches overwrite the sprite chosen by earlier ones.
                if(script.weight == 0 || script.selfWeight == script.weight)
                {
                    if(script.script.GetScriptName() == "CreateItem")
                    {
                        int itemId = Game.Script.TCScriptCreateItem.ParseItemId(script.param);
                        // Item ids 2001 and 2002 choose award icons 1 and 2. Any other item, and
                        // any script other than CreateItem, selects icon 3.
                        if (itemId == 2001)
                        {
                            itemSprite = Singleton<TCIconManager>.Instance.CreateAwardIconSprite(1);
                        }
                        else if (itemId == 2002)
                        {
                            itemSprite = Singleton<TCIconManager>.Instance.CreateAwardIconSprite(2);
                        }
                        else 
                        {
                            goldSprite = Singleton<TCIconManager>.Instance.CreateAwardIconSprite(3);
                        }
                    }
                    else
                    {
                        goldSprite = Singleton<TCIconManager>.Instance.CreateAwardIconSprite(3);
                    }
                }
            }
            // The gold icon goes first, then the item icon. That gives at most two entries, which
            // matches the two slots UpdateAward fills.
            if (goldSprite != null)
            {
                AwardData data2 = new AwardData();
                data2.icon = goldSprite;
                awardDatas.Add(data2);
            }
            if (itemSprite != null)
            {
                AwardData data2 = new AwardData();
                data2.icon = itemSprite;
                awardDatas.Add(data2);
            }
		}

		public bool hasAward
		{
			get
			{
				return awardDatas.Count > 0;
			}
		}
   
	}

	/// <summary>
	/// One instance is reused by each cell, and ClearAward empties it.
	/// </summary>
	protected Award m_Award = new Award();

	/// <summary>
	/// 音频
	/// </summary>
	protected TCCellAudioSource          m_AudioSource;
	protected TCActorItemAudioSource     m_ItemAudioSource;
    protected TCActorClickAudioSource    m_clickAudioSource;


	public virtual TCCellAudioSource audioSource
	{
		get
		{
			return m_AudioSource;
		}
    }

	public TCActorItemAudioSource itemAudioSource { get { return m_ItemAudioSource; } }

	public TCActorClickAudioSource clickAudioSource { get{return m_clickAudioSource;} }

	protected Sprite m_FlashBorderSp;
	public delegate void OnFlashBorderFinishHandle(object obj);
	protected OnFlashBorderFinishHandle m_OnFlashBorderFinish;
	protected object m_OnFlashBorderFinishParam;
	protected bool m_bInitFlashBorderAnimation = false;
	/// <summary>
	/// Alternates the border sprite every speed seconds for time seconds and blocks clicks
	/// meanwhile. It then calls onFinish with param. A null borderSp means the select sprite is
	/// used.
	/// </summary>
	public void FlashBorder(float speed, float time, OnFlashBorderFinishHandle onFinish = null, object param=null, Sprite borderSp = null)
	{
		if (borderSp == null)
		{
			m_FlashBorderSp = m_BorderSelectSprite;
		}
		else
		{
			m_FlashBorderSp = borderSp;
		}

		m_OnFlashBorderFinish = onFinish;
		m_OnFlashBorderFinishParam = param;

        canClick = false;
		m_bInitFlashBorderAnimation = false;
		// Cancelling first lets a repeated call restart both timers instead of stacking them. With
		// speed 0.2 and time 1 the ticks fall at 0, 0.2, 0.4 and so on until the stop at 1.
		CancelInvoke("FlashBorderAnimation");
		CancelInvoke("FlashBorderStop");
		InvokeRepeating("FlashBorderAnimation", 0, speed);
		Invoke("FlashBorderStop", time);
	}

	/// <summary>
	/// The first tick after a start always shows the normal border. Each later tick toggles between
	/// the normal and flash sprites.
	/// </summary>
	void FlashBorderAnimation()
	{
		if (m_bInitFlashBorderAnimation == false)
		{ 
			//开始区分初始状态，下次就是取反
			m_bInitFlashBorderAnimation = true;
			m_BorderBg.sprite = m_BorderSprite;
		}
		else if (m_BorderBg.sprite == m_BorderSprite)
		{
			m_BorderBg.sprite = m_FlashBorderSp;
		}
		else
		{
			m_BorderBg.sprite = m_BorderSprite;
		}
	}

	/// <summary>
	/// Runs the callback before restoring the border, and the border chosen depends on whether the
	/// pointer is still over the cell.
	/// </summary>
	void FlashBorderStop()
	{
		CancelInvoke("FlashBorderAnimation");
		//恢复初始状态
        canClick = true;
		if (m_OnFlashBorderFinish != null)
		{
			m_OnFlashBorderFinish(m_OnFlashBorderFinishParam);
		}

		if (m_bMouseAbord == true)
		{
			m_BorderBg.sprite = m_BorderSelectSprite;
		}
		else
		{
			m_BorderBg.sprite = m_BorderSprite;
		}
    }
	
	protected List<Graphic> m_ChildList = new List<Graphic>();
	/// <summary>
	/// The background comes first because rectTransform, which later steps read, comes from it.
	/// Children already on a prefab are reused by name, and the rest are created.
	/// </summary>
	void Awake()
	{
		m_Background = GetComponent<Image>();
		
		if (m_Background == null)
		{
			m_Background = gameObject.AddComponent<Image>();
		}
		// Anchors and pivot at the top-left make position the cell's top-left corner in its
		// parent. midPosition relies on this.
		m_Background.rectTransform.anchorMin = new Vector2(0, 1);
		m_Background.rectTransform.anchorMax = new Vector2(0, 1);
		m_Background.rectTransform.pivot     = new Vector2(0, 1);
		m_Background.color = Color.white;
		
		m_Background.type   = Image.Type.Tiled;
		m_Background.sprite = TCIconManager.Instance.CreateCellBackgroundSprite();
		m_ChildList.Add(m_Background);

		//边框Sprite
		if (transform.FindChild("BorderBg") == null)
        {
			var borderBg = new GameObject();
			borderBg.name = "BorderBg";
            borderBg.transform.SetParent(transform, false);
            m_BorderBg = borderBg.AddComponent<Image>();
            m_BorderBg.type = Image.Type.Sliced;
            m_BorderBg.rectTransform.anchoredPosition = new Vector2(0, 0);
            m_BorderBg.rectTransform.sizeDelta = rectTransform.sizeDelta;
        }
        else
        {
            m_BorderBg = transform.FindChild("BorderBg").GetComponent<Image>();
        }

        // The first cell to wake loads the shared border sprites, and later cells reuse them.
        if (m_BorderSprite == null || m_BorderSelectSprite == null)
        {
			m_BorderSprite = TCIconManager.Instance.CreateCellBorderSprite();
			m_BorderSelectSprite = TCIconManager.Instance.CreateCellBorderSelectSprite();
        }
		m_BorderBg.sprite = m_BorderSprite;
		m_ChildList.Add(m_BorderBg);

		// Subclasses can override Initialze to add their own children. It runs before the effect
		// and audio parts exist.
		Initialze();

		// 落子特效
		m_ClickEffect = GetComponentInChildren<TCUMovie>();
		if (m_ClickEffect == null)
		{
			GameObject go = Resources.Load<GameObject>("Prefab/Effect/ClickEffect");
            go = Instantiate<GameObject>(go);
			go.name = "ClickEffect";
			m_ClickEffect = go.GetComponent<TCUMovie>();
            m_ClickEffect.transform.SetParent(this.transform, false);
		}

		m_Shake = gameObject.GetComponent<TCShake>();
		if (m_Shake == null)
		{
			m_Shake = gameObject.AddComponent<TCShake>();
		}

        m_DamageEffect = GetComponentInChildren<TCDamageEffect>();
        if (m_DamageEffect == null)
        {
            GameObject go = Resources.Load<GameObject>("Prefab/Effect/DamageEffect");
            go = Instantiate<GameObject>(go);
            go.name = "DamageEffect";
            m_DamageEffect = go.GetComponent<TCDamageEffect>();
            m_DamageEffect.transform.SetParent(this.transform, false);
            // The damage effect reference is read again from the children after reparenting.
            m_DamageEffect = GetComponentInChildren<TCDamageEffect>();
        }

		if (transform.FindChild("OtherEffectPlayer") != null)
		{
			m_OtherEffectPlayer = transform.FindChild("OtherEffectPlayer").GetComponent<TCUMovie>();
		}
		else
		{
			GameObject go = Resources.Load<GameObject>("Prefab/Effect/ClickEffect");
            go = Instantiate<GameObject>(go);
            go.name = "OtherEffectPlayer";
            m_OtherEffectPlayer = go.GetComponent<TCUMovie>();
            m_OtherEffectPlayer.transform.SetParent(this.transform, false);
        }

		// Audio objects are created last, so they receive a fully built cell.
		CreateAudio();
	}

	void OnDestroy()
	{
		// DestroyImmediate removes the child at once, so childCount drops on each pass. With
		// deferred destruction the loop would not end.
		while(transform.childCount > 0)
		{
			DestroyImmediate(transform.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// 初始化
	/// </summary>
	protected virtual void Initialze()
	{
		// Each part is found by child name or created, then added to m_ChildList so the fade and
		// ResetCell reach it. The icon and gray overlay start hidden.
		if (transform.FindChild("Icon") == null)
		{
			var go = new GameObject();
			go.name = "Icon";
			go.transform.SetParent(transform, false);
			m_Icon = go.AddComponent<Image>();
			
			m_Icon.rectTransform.anchoredPosition = new Vector2(0, 0);
			m_Icon.rectTransform.sizeDelta = rectTransform.sizeDelta;
		}
		else
		{
			m_Icon = transform.FindChild("Icon").GetComponent<Image>();
		}
		m_Icon.gameObject.SetActive(false);
		m_ChildList.Add(m_Icon);

		
		if (transform.FindChild("IconGray") == null)
		{
			var go = new GameObject();
			go.name = "IconGray";
			go.transform.SetParent(transform, false);
			m_IconGray = go.AddComponent<Image>();
			
			m_IconGray.rectTransform.anchoredPosition = new Vector2(0, 0);
			m_IconGray.rectTransform.sizeDelta = rectTransform.sizeDelta;
			m_IconGray.gameObject.SetActive(false);
		}
		else
		{
			m_IconGray = transform.FindChild("IconGray").GetComponent<Image>();
		}
		// Horizontal fill lets the progress setter reveal the gray copy from one side.
		m_IconGray.type = Image.Type.Filled;
		m_IconGray.fillMethod = Image.FillMethod.Horizontal;
		m_IconGray.gameObject.SetActive(false);
		m_ChildList.Add(m_IconGray);

		// Two 30x30 award slots anchored bottom-left and stacked 10 apart. Slot 0 sits at (2, 2)
		// and slot 1 at (2, 42).
		float imgWidth =30;
		m_AwardImages = new Image[2];
		for ( int i = 0; i < 2; ++i )
		{
			if (transform.FindChild("Award" + (i + 1)) == null)
			{
				GameObject go = new GameObject();
				go.name = "Award" + (i + 1);
				go.transform.SetParent(transform);
				m_AwardImages[i] = go.AddComponent<Image>();
				m_AwardImages[i].rectTransform.sizeDelta = new Vector2(imgWidth,imgWidth);
				m_AwardImages[i].rectTransform.anchorMin = new Vector2(0, 0);
				m_AwardImages[i].rectTransform.anchorMax = new Vector2(0, 0);
				m_AwardImages[i].rectTransform.pivot = new Vector2(0, 0);
				m_AwardImages[i].rectTransform.anchoredPosition = new Vector2(2, 2 + (imgWidth + 10) * i);
			}
			else
			{
				m_AwardImages[i] = transform.FindChild("Award" + (i + 1)).GetComponent<Image>();
			}
			m_ChildList.Add(m_AwardImages[i]);
			m_AwardImages[i].gameObject.SetActive(false);
		}

		if (transform.FindChild("Lock") == null)
		{
			GameObject go = new GameObject();
			go.name = "Lock";
			go.transform.SetParent(transform);
			m_LockImage = go.AddComponent<Image>();
			// Lock badge of fixed size 80x80, hidden until UpdateLockType or Lock shows it.
			m_LockImage.rectTransform.sizeDelta = new Vector2(80, 80);
		}
		else
		{
			m_LockImage = transform.FindChild("Lock").GetComponent<Image>();
		}
		m_LockImage.gameObject.SetActive(false);
		m_ChildList.Add(m_LockImage);
	}

	/// <summary>
	/// 创建音效
	/// </summary>
	protected virtual void CreateAudio()
	{
		// Each audio object is handed this cell. Subclasses can override this to create their own.
		m_AudioSource = new TCCellAudioSource(this);
		m_ItemAudioSource = new TCActorItemAudioSource(this);
        m_clickAudioSource = new TCActorClickAudioSource(this);
    }

	#region 静态方法
	/// <summary>
	/// 创建格子，TCCell头像等等都在需要时创建，需要后需要将同类型无组件的空物体挂载上的组件去除
	/// </summary>
	public static TCCell CreateCell(TCCell.CellType type)
	{
		// Monster cells start from the monster prefab and others from an empty GameObject. The
		// subclass component is reused if present, otherwise added, which runs its Awake.
		GameObject go = null;
		TCCell tcCell = null;

		if(type == TCCell.CellType.Monster)
        {
            go = GameObject.Instantiate(Singleton<TCActorManager>.Instance.monsterPrefab);
        }
        else
        {
            go = new GameObject();
        }

		switch(type)
		{
			case TCCell.CellType.Empty:
				tcCell = go.GetComponent<TCCellEmpty>();
				if (tcCell == null)
				{
					tcCell = go.AddComponent<TCCellEmpty>();
				}
				break;
			case TCCell.CellType.Monster:
				tcCell = go.GetComponent<TCCellMonster>();
				if (tcCell == null)
				{
					tcCell = go.AddComponent<TCCellMonster>();
				}
				break;
			case TCCell.CellType.Store:
				tcCell = go.GetComponent<TCCellStore>();
				if (tcCell == null)
				{
					tcCell = go.AddComponent<TCCellStore>();
				}
				break;
			case TCCell.CellType.Task:
				tcCell = go.GetComponent<TCCellTask>();
				if (tcCell == null)
				{
					tcCell = go.AddComponent<TCCellTask>();
				}
				break;
			case TCCell.CellType.EasterEgg:
				tcCell = go.GetComponent<TCCellEasterEgg>();
				if (tcCell == null)
				{
					tcCell = go.AddComponent<TCCellEasterEgg>();
				}
				break;

			case TCCell.CellType.Lottery:
				tcCell = go.GetComponent<TCCellLottery>();
				if (tcCell == null)
				{
					tcCell = go.AddComponent<TCCellLottery>();
				}
				break;

			case TCCell.CellType.Pillar:
				tcCell = go.GetComponent<TCCellPillar>();
				if (tcCell == null)
				{
					tcCell = go.AddComponent<TCCellPillar>();
				}
				break;

			case TCCell.CellType.Gate:
				tcCell = go.GetComponent<TCCellGate>();
				if (tcCell == null)
				{
					tcCell = go.AddComponent<TCCellGate>();
				}
				break;
		}
		return tcCell;
	}

	/// <summary>
	/// The same type returns this cell. Otherwise a new cell takes over the size, position and
	/// actorId, which also becomes its id since its id is still -1. It replaces this cell in the
	/// same room of the current level, and this object is destroyed.
	/// </summary>
	public TCCell ChangeType(CellType type)
	{
		if (type != m_Type)
		{
			var cell = TCCell.CreateCell(type);
			if (cell != null)
			{
				cell.width = this.width;
				cell.height = this.height;
				cell.position = this.position;
				// The actor itself is not attached to the new cell, so callers must keep working
				// with the returned cell.
				cell.actorId = actorId;

				// RemoveCell returns the room, and passing it to AddCell puts the new cell where
				// the old one was.
				TCRoom room = Singleton<TCChapterManager>.Instance.curChapter.curLevel.RemoveCell(this);
				Singleton<TCChapterManager>.Instance.curChapter.curLevel.AddCell(cell, room);
				Destroy(gameObject);
				return cell;
			}
		}
		return this;
	}

	#endregion

	/// <summary>
	/// 清除奖励
	/// </summary>
	public void ClearAward()
	{
		// Hides both slots and empties the parsed award list.
		foreach (var item in m_AwardImages)
		{
			item.gameObject.SetActive(false);
		}
		m_Award.Clear();
	}

	/// <summary>
	/// 关联actor,这个时候是初次创建actor，里面开始建格子UI
	/// </summary>
	public virtual void AttachActor(TCActor actor)
	{
		// A null actor is ignored. Attaching while another actor is present leaves the older one
		// on the stack, to come back on detach.
		if (actor == null)
			return;
		this.m_Actor = actor;
		this.actorId = actor.config.id;
		
		m_ActorStack.Push(m_Actor);
		
		// The back-link lets the actor reach its cell, and DetachActor clears it.
		m_Actor.cell = this;
		this.gameObject.SetActive(true);
		
		//初始化颜色
		m_Background.color = Color.white;

		//重置状态
		ResetCell();

		UpdateUIByActorChange();
		UpdateUI();
	}

	/// <summary>
	/// 取消关联actor
	/// </summary>
	public virtual void DetachActor()
	{
		// The UI is cleared first. If an earlier actor remains on the stack, it is relinked and
		// the UI is rebuilt for it. With an empty stack the cell has no actor and status reads
		// Invalid.
		ClearUI();
		
		if (m_Actor != null)
		{
			m_Actor.cell = null;
			m_Actor = null;
			
			m_ActorStack.Pop();
			if (m_ActorStack.Count > 0)
			{
				m_Actor = m_ActorStack.Peek();
				m_Actor.cell = this;
				UpdateUIByActorChange();
				UpdateUI();
			}
		}
	}
	
	void FixedUpdate()
	{
		// The actor advances at the physics step with the fixed delta, and only while attached and
		// the cell is active.
		if (actor != null)
        {
            actor.Update(Time.fixedDeltaTime);
		}
		
	}

	/// <summary>
	/// 状态变化时更新 UI
	/// </summary>
	void UpdateUIByActorChange()
    {
        // index records which stage was running, so the rethrown exception names the actor id and
        // the failing stage. Only the inner message is carried over.
        int index = 0;
        try
        {
            index = 1;
            UpdateIcon();
            index = 2;
            UpdateAward();
            index = 3;
            UpdateLockType();
        }
        catch (System.Exception e)
        {
            string msg = "对象" + m_Actor.config.id;
            if (index == 1)
            {
                msg += "设置头像图标出错误";
            }
            else if (index == 2)
            {
                msg += "设置奖励错误";
            }
            else if (index == 3)
            {
                msg += "设置解锁状态错误";
            }
            throw new System.Exception(msg + "！" + e.Message);
        }
	}

	/// <summary>
	/// UI变化更新
	/// </summary>
	public virtual void UpdateUI()
	{

	}
	
	/// <summary>
	/// 未知
	/// </summary>
	public virtual void Unknow()
	{
		
		//初始化颜色
		m_Background.color = Color.white;

		//重置状态
		ResetCell();
		
		// Same reset and refresh as AttachActor, but for the actor already attached.
		UpdateUIByActorChange();
		UpdateUI();
	}

	public void UnknownUnlock()
	{
		UpdateUI();
	}

	/// <summary>
	/// 上锁
	/// </summary>
	public virtual void Lock()
	{
		// UpdateUIByActorChange runs UpdateLockType, which hides this badge again unless status is
		// Lock with an unlock condition.
		m_LockImage.gameObject.SetActive(true);
		UpdateIcon();
		
		UpdateUIByActorChange();
		UpdateUI();
	}

	/// <summary>
	/// 更新头像
	/// </summary>
	protected virtual void UpdateIcon()
	{
        // The icon shows only in Unlock status. In every other case, or with no actor, both icon
        // and gray overlay are hidden.
        if (actor != null && actor.status == TCActor.ActorStatus.Unlock)
        {
            Sprite iconSp = TCIconManager.Instance.CreateActorIconSprite(actor.config.icon);
            ShowIcon(true);
            SetIcon(iconSp);
        }
        else
        {
            ShowIcon(false);
        }
	}

	/// <summary>
	/// 显示图标
	/// </summary>
	protected void ShowIcon(bool bShow)
	{
		m_Icon.gameObject.SetActive(bShow);
		m_IconGray.gameObject.SetActive(bShow);
	}

	/// <summary>
	/// 上锁
	/// </summary>
	protected void UpdateLockType()
	{
		// The status check guarantees actor is non-null, because status is Invalid without one.
		// Key conditions pick one of two sprites by key type, and any other condition uses a
		// third.
		if (status == TCActor.ActorStatus.Lock &&
		    actor.unlockCondition != null)
		{
			m_LockImage.gameObject.SetActive(true);

			TCActorUnlockConditionKey key = actor.unlockCondition as TCActorUnlockConditionKey;
			if (key != null)
			{
				if (key.keyType == TCActorUnlockConditionKey.KeyType.Sliver)
				{
					m_LockImage.sprite = TCIconManager.Instance.CreateCommonItem(1000);
				}
				else
				{
					m_LockImage.sprite = TCIconManager.Instance.CreateCommonItem(1001);
				}
			}
			else
			{
				m_LockImage.sprite = TCIconManager.Instance.CreateCommonItem(1002);
			}
		}
		else
		{
			m_LockImage.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 设置ICON
	/// </summary>
	public  void SetIcon(Sprite sp, float iconScale = 1)
	{
		// iconScale is capped at 1, and a null sprite hides icon and overlay.
		if (iconScale > 1)
		{
			iconScale = 1;
		}

		if (sp == null)
		{
			m_Icon.gameObject.SetActive(false);
			m_IconGray.gameObject.SetActive(false);
			return ;
		}

        // The sprite is fitted into a square whose side is the smaller cell dimension minus 20,
        // keeping its aspect ratio. Sprites already smaller keep their native size.
        float width = this.width - 20;
        float height = this.height - 20;
		
		float targetWidth = width;
		if (targetWidth > height)
		{
			targetWidth = height;
		}
		
		Vector2 size = new Vector2(sp.rect.width, sp.rect.height);
		float curWidth = size.x;
		if (curWidth < size.y)
		{
			curWidth = size.y;
		}
		
		if (targetWidth > curWidth)
		{
			m_Icon.rectTransform.sizeDelta = size;
			m_Icon.sprite = sp;
		}
		else
		{
			// A 120x100 cell gives a target of 80. A 160x100 sprite has a longest side of 160, so
			// ro is 0.5 and the icon becomes 80x50 before iconScale.
			float ro = targetWidth / curWidth;
			Vector2 tsize = new Vector2(size.x * ro, size.y * ro);
			m_Icon.rectTransform.sizeDelta = tsize;
			m_Icon.sprite = sp;
		}
		m_IconSprite = m_Icon.sprite;
		m_Icon.rectTransform.sizeDelta *= iconScale;
        // The gray overlay mirrors the icon's final size and sprite, tinted dark.
        m_IconGray.rectTransform.sizeDelta = m_Icon.rectTransform.sizeDelta;
		m_IconGray.sprite = m_Icon.sprite;
        m_IconGray.color = new Color(0.16f, 0.16f, 0.16f);
	}
	
	/// <summary>
	/// 更新奖励
	/// </summary>
	protected void UpdateAward()
	{
		// All slots are hidden first, so a failed condition leaves none showing.
		foreach (var item in m_AwardImages)
		{
			item.gameObject.SetActive(false);
		}
		
		// Awards show only when config allows it, the status is not Finish, Invalid or Init, and
		// an award id is set.
		if (actor.config.showAward == true
		    && actor.status != TCActor.ActorStatus.Finish
		    && actor.status != TCActor.ActorStatus.Invalid
            && actor.status != TCActor.ActorStatus.Init
		    && actor.config.award != null
		    && actor.config.award != string.Empty)
		{
			m_Award.ParseAwardScript(actor.config.award);
			if (m_Award.hasAward)
			{
				int idx = 0;
				// ParseAwardScript yields at most two entries, so idx stays within the two slots.
				foreach (var item in m_Award.awardDatas)
				{
					m_AwardImages[idx].gameObject.SetActive(true);
					m_AwardImages[idx].sprite = item.icon;
					++idx;
				}
			}
		}
	}

	/// <summary>
	/// 解锁
	/// </summary>
	public virtual void Unlock()
	{
		// A key condition also reruns the enter handling, so the cursor and the actor refresh
		// their hover state after unlocking.
		clickAudioSource.Unlock();
		m_LockImage.gameObject.SetActive(false);
		UpdateIcon();
		UpdateLockType();
		if (actor.unlockCondition != null && actor.unlockCondition is TCActorUnlockConditionKey)
		{
			OnPointerEnter();
		}
	}

	/// <summary>
	/// Even-odd ray casting: each polygon edge that crosses the point's y to its left flips inside.
	/// Fewer than three points always gives false. For a square (0,0),(10,0),(10,10),(0,10) and the
	/// point (5,5), only the left edge crosses at x 0, so the result is true.
	/// </summary>
	bool ContainsPoint(Vector2[] polyPoints,Vector2 p)
	{
		int j = polyPoints.Length;
		if (j < 3)
		{
			return false;
		}
		bool inside = false;
        // Divides the point by the UI root's compressRotio before it is compared with the
        // vertices.
        p /= Game.UI.UIManager.Instance.uiRoot.compressRotio;
        int ii = 0;
		int jj = j - 1;
		for(; ii < j;ii++)
		{
            // TransformDirection applies only the cell's rotation, so vertices are rotated but not
            // moved.
            Vector2 outVec = transform.TransformDirection(polyPoints[ii]);
            Vector2 outVec1 = transform.TransformDirection(polyPoints[jj]);
            if( outVec.y < p.y && outVec1.y >= p.y
			   ||  outVec1.y < p.y && outVec.y >= p.y)
			{
                if (outVec.x + (p.y - outVec.y) / (outVec1.y - outVec.y) * (outVec1.x - outVec.x) < p.x)
				{
					inside = !inside;
				}
			}
			jj = ii;
		}
		return inside;
	}

	/// <summary>
	/// 完成
	/// </summary>
	public virtual void Finish()
	{
		audioSource.Finish();
		// Clearing the hover flag makes later border restores show the normal sprite.
		m_bMouseAbord = false;
	}
    
	/// <summary>
	/// 无效格子
	/// </summary>
	public virtual void Invalid()
	{
		audioSource.Invalid();
        // Detaching may restore an earlier actor from the stack, but the fade still starts.
        DetachActor();
        m_IconGray.fillAmount = 1f;
		// The fade starts after 1 second and removes 0.03 alpha every 0.1 seconds. From full alpha
		// it hits 0 after 34 ticks and hides the cell on the next one, about 3.5 seconds later.
		InvokeRepeating("InvalidAnimation", 1, 0.1f);
		Singleton<TCCursorManager>.Instance.OnNormal();
	}
	
	public void SetIconGray(bool b)
	{
		if (b)
		{
			// Dims the icon itself, separately from the gray overlay's fill.
			m_Icon.color = new Color(0.5f, 0.5f, 0.5f);
		}
		else
		{
			m_Icon.color = Color.white;
		}
	}

	/// <summary>
	/// 回收删除UI
	/// </summary>
	public virtual void ClearUI()
	{
		// Empties the awards and resets the damage display. DetachActor calls this before
		// unlinking.
		ClearAward();
		damageEffectShower.Reset();
	}
	protected virtual float InvalidAnimation()
	{
        // Hiding happens on the tick after background alpha reaches 0, because the check comes
        // before the subtraction.
        if (m_Background.color.a <= 0)
        {
            CancelInvoke("InvalidAnimation");
            gameObject.SetActive(false);
        }

        float alpha = m_Background.color.a - 0.03f;
        if (alpha <= 0)
        {
            alpha = 0;
        }

        foreach (var e in m_ChildList)
        {
            // Only active and enabled parts fade. ResetCell later restores full alpha on all of
            // them.
            if (e.gameObject.activeSelf && e.enabled)
            {
				e.color = new Color(e.color.r, e.color.g, e.color.b, alpha);
            }
        }
		return alpha;
    }

    /// <summary>
    /// 重新设置格子，将格子还原成原始值
    /// </summary>
    protected virtual void ResetCell()
    {
        // 取消就动画效果
        CancelInvoke("InvalidAnimation");
        // 全部显示
        foreach (var e in m_ChildList)
        {
            // RGB is kept and only alpha goes back to 1, so tints such as the gray overlay's
            // colour survive the reset.
            e.color = new Color(e.color.r, e.color.g, e.color.b, 1);
        }
		
    }



    public virtual void OnUseItem(TCItemInstance item, bool bFlag)
    {
        // A successful use plays the hurt or cure effect according to the item's config. A failed
        // use, or a null item, plays the invalid-click sound.
        if (bFlag == true && item != null)
        {
            if (item.itemEffect.config.isHurt)
            {
                clickEffect.PlayEffect(TCClickEffectManager.ClickType.ItemHurt);
            }
            else
            {
                clickEffect.PlayEffect(TCClickEffectManager.ClickType.ItemCure);
            }
        }
        else
        {
            clickAudioSource.InvalidClick();
        }
    }

    #region EventTrigger

    /// <summary>
    /// Scheduled 0.2 seconds after a left click to put back the border that matches the hover
    /// state.
    /// </summary>
    protected void OnShakeEnd()
    {
        if (m_bMouseAbord)
        {
            m_BorderBg.sprite = m_BorderSelectSprite;
        }
        else
        {
            m_BorderBg.sprite = m_BorderSprite;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
		// No actor, Invalid status or a running flash ignores the click, and a dead player only
		// hears the invalid sound.
		if (canClick == false || actor == null || status == TCActor.ActorStatus.Invalid)
		{
			return;
		}
		
		if (Singleton<TCPlayerManager>.Instance.player.alive == false)
        {
            clickAudioSource.InvalidClick();
            return;
        }

        if (eventData.button == PointerEventData.InputButton.Left)
        {
            m_BorderBg.sprite = m_BorderSprite;
            
			CancelInvoke("OnShakeEnd");
			Invoke("OnShakeEnd", 0.2f);

            // While an item is being used, the click picks this actor as its target instead of
            // clicking it.
            if (Singleton<TCItemQueue>.Instance.IsUsingItem && actor != null)
            {
                Singleton<TCItemQueue>.Instance.OnPickItemEffectTarget(actor);
            }
            else
            {
                OnClick();
            }
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            // A right click cancels item use, and other buttons do nothing.
            Singleton<TCItemQueue>.Instance.OnCancelUseItem();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Enter needs canClick, but exit does not, so leaving during a flash still clears the
        // hover state.
        if (status != TCActor.ActorStatus.Invalid && canClick)
        {
            Select(true);
            m_bMouseAbord = true;
            OnPointerEnter();
		}
    }

    public void Select(bool b)
    {
        if (b == true)
        {
            m_BorderBg.sprite = m_BorderSelectSprite;
        }
        else
        {
            m_BorderBg.sprite = m_BorderSprite;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (status != TCActor.ActorStatus.Invalid)
        {
            Select(false);
            m_bMouseAbord = false;
            OnPointerExit();
        }
    }
    
	public virtual bool OnClick()
    {
        if (actor == null)
        {
            Debug.LogError("该格子还没有挂上对应的Actor");
            return false;
        }

        if (Singleton<TCPlayerManager>.Instance.player.alive)
        {
            // Status is compared before and after actor.Clicked. Staying Unlock shakes the camera
            // and plays an effect chosen by cell type, plus the click sound. Leaving Unlock plays
            // only the sound, and a failed click plays the invalid sound.
            TCActor.ActorStatus preStatus = status;
            bool bFlag = actor.Clicked();

            if (bFlag)
            {
                if (status == TCActor.ActorStatus.Unlock)
                {
                    if (preStatus == TCActor.ActorStatus.Unlock)
                    {
                        m_Shake.isshakeCamera = true;
                        if (type != TCCell.CellType.Monster)
                        {
                            clickEffect.PlayEffect(TCClickEffectManager.ClickType.Normal);
                        }
                        else
                        {
                            clickEffect.PlayEffect(TCClickEffectManager.ClickType.UnderAttack);
                        }

                        // 播放点击声音
                        clickAudioSource.Click();
                    }
                }
                else if (preStatus == TCActor.ActorStatus.Unlock)
                {
                    clickAudioSource.Click();
                }
            }
            else
            {
                clickAudioSource.InvalidClick();
			}
			return bFlag;
        }
		return false;
	}
    
	/// <summary>
    /// 鼠标进入格子
    /// </summary>
    protected virtual void OnPointerEnter()
    {
        // The cursor manager gets this cell, then the actor is notified if present.
        Singleton<TCCursorManager>.Instance.OnCell(this);
        if (actor != null)
        {
            actor.OnPointEnter(); 
        }
    }

    /// <summary>
    /// 鼠标移除格子
    /// </summary>
    protected virtual void OnPointerExit()
    {
        // The cursor returns to normal on exit.
        Singleton<TCCursorManager>.Instance.OnNormal();
        if (actor != null)
        {
            actor.OnPointExit(); 
        }
    }

    #endregion

    #region Audio
    void CancelAudioBorn()
    {
        // These flags are static, so clearing one from any cell affects every instance of that
        // audio class.
        TCCellAudioSource.bBorn = false;
    }

    void CancelAudioUnlock()
    {
        TCActorClickAudioSource.bUnlock = false;
    }

    void CancelAudioClick()
    {
        TCActorClickAudioSource.bClick = false;
    }

    void CancelAudioFinish()
    {
        TCCellAudioSource.bFinish = false;
    }

    void CancelAudioInvalid()
    {
        TCCellAudioSource.bInvalid = false;
    }

    void CancelAudioUseItem()
    {
        TCActorItemAudioSource.bUseItem = false;
    }

    #endregion
}
