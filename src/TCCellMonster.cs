/*
 * Drives the grid cell that shows a monster: Initialze finds or creates an HP label, seven stacked
 * buff icon slots and an away-from-fighting bar as children, and registers each in m_ChildList.
 * AttachActor subscribes the cell to the monster's combat attributes, so each attribute change
 * runs UpdateUI through OnAttrUpdate. It also subscribes to the buff queue, and
 * OnMonsterBuffUpdate refills the slots from the queue's list for this monster. Hovering a buff
 * icon opens a shared tips window, and leaving it schedules a delayed close. Attack, UnderAttack
 * and Cure swap the border sprite and end through OnAttackEffectEnd after 0.5 s, while Invalid
 * pauses the animator and can schedule Reborn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Game.UI;

public class TCCellMonster : TCCell,TCCombat.ICombatAttrUpdate,TCBuffQueue.IMonsterBuffUpdate
{
    /// <summary>
    /// Shows "current/max" HP; stays hidden until Unlock enables it and is hidden again by Lock.
    /// </summary>
    protected Text m_Hp;
	protected Image m_AwayFromFighting;
    /// <summary>
    /// Widest the away-from-fighting bar may grow: the cell width minus the border on both sides,
    /// recomputed in SetWidth and scaled by a ratio in UpdateAwayFromFigthing.
    /// </summary>
    protected Vector2 m_AwayFromFigthingMaxSize;
	protected Animator m_Animator;
    public Animator animator { get { return m_Animator; } }
    public TCMonster monster { get { if (actor != null) return actor as TCMonster; return null; } }
    
    protected TCMonsterBuffAudioSource m_BuffAudioSource;
    public TCMonsterBuffAudioSource buffAudioSource { get { return m_BuffAudioSource; } }

    /// <summary>
    /// Max HP seen by the previous UpdateUI; a different value starts the HP pulse. It starts at 0,
    /// so the first update with a nonzero max also pulses.
    /// </summary>
    protected int m_oldHpMax;
    protected Sprite m_MonsterAttackPlayer;
    protected Sprite m_MonsterAttackMonster;

    /// <summary>
    /// Direction of the HP pulse: true grows toward m_TextScale, false shrinks back to 1. It lives
    /// in a field because TextAnimation takes it by ref across separate InvokeRepeating ticks.
    /// </summary>
    protected bool m_bGoldAnimReverse = true;
    protected Vector3 m_TextScale = new Vector3(1.2f, 1.2f, 1.2f);
    /// <summary>
    /// TextAnimation lerps by 0.01 * 70 = 0.7, so each tick covers 70% of the remaining distance.
    /// </summary>
    protected int m_TextAnimSpeed = 70;

    
    /// <summary>
    /// Fixed slots, so at most seven buffs are shown at once.
    /// </summary>
    private BuffData[] m_Buff;
    private UIMonsterBuffTips m_BuffTipsWnd;
	/// <summary>
	/// Existing children named "Hp", "Buff1".."Buff7" and "AwayFromFighting" are reused; only
	/// missing ones are built here.
	/// </summary>
	protected override void Initialze()
	{
		base.Initialze();

		m_Type = CellType.Monster;

        if (transform.FindChild("Hp") == null)
        {
            GameObject hpObj = new GameObject();
            hpObj.name = "Hp";
            hpObj.transform.SetParent(transform, false);
            m_Hp = hpObj.AddComponent<Text>();
            m_Hp.rectTransform.anchorMin = new Vector2(0.5f, 0);
            m_Hp.rectTransform.anchorMax = new Vector2(0.5f, 0);
            m_Hp.rectTransform.pivot = new Vector2(0.5f, 0);
            m_Hp.rectTransform.anchoredPosition = new Vector2(0, 10);
            m_Hp.rectTransform.sizeDelta = new Vector2(10, 30);
            m_Hp.font = Font.CreateDynamicFontFromOSFont("Arial", 30);
            m_Hp.fontSize = 26;
            m_Hp.alignment = TextAnchor.LowerCenter;
            m_Hp.color = Color.red;
            // Placeholder that UpdateUI overwrites; the size fitter below lets the label grow past
            // its 10-wide sizeDelta.
            m_Hp.text = 999 + "/" + 999;

            ContentSizeFitter sizeFitter = hpObj.AddComponent<ContentSizeFitter>();
            sizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            sizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
        else
        {
            m_Hp = transform.FindChild("Hp").GetComponent<Text>();
        }
		m_Hp.enabled = false;
		m_ChildList.Add(m_Hp);

        // One entry list is shared by every icon's EventTrigger, so the handlers work out which
        // slot was hovered from the event's pointerEnter object.
        List<EventTrigger.Entry> entyList = new List<EventTrigger.Entry>();
        
        EventTrigger.Entry iPointEnter = new EventTrigger.Entry();
        iPointEnter.eventID = EventTriggerType.PointerEnter;
        iPointEnter.callback = new EventTrigger.TriggerEvent();
        iPointEnter.callback.AddListener(OnBuffPointEnter);
        entyList.Add(iPointEnter);
        
        EventTrigger.Entry iPointExit = new EventTrigger.Entry();
        iPointExit.eventID = EventTriggerType.PointerExit;
        iPointExit.callback = new EventTrigger.TriggerEvent();
        iPointExit.callback.AddListener(OnBuffPointExit);
        entyList.Add(iPointExit);

        float width = 35;
        m_Buff = new BuffData[7];
        for (int i = 0; i < 7; i++)
        {
            m_Buff[i] = new BuffData(this);

            // build buff icon
            if (transform.FindChild("Buff" + (i + 1)) == null)
            {
                GameObject iconObj = new GameObject();
                iconObj.name = "Buff" + (i + 1);
                iconObj.transform.SetParent(transform);
                m_Buff[i].icon = iconObj.AddComponent<Image>();
            }
            else
            {
                m_Buff[i].icon = transform.FindChild("Buff" + (i + 1)).GetComponent<Image>();
            }
            m_Buff[i].icon.rectTransform.sizeDelta = new Vector2(width, width);
            m_Buff[i].icon.rectTransform.anchorMin = new Vector2(1, 1);
            m_Buff[i].icon.rectTransform.anchorMax = new Vector2(1, 1);
            m_Buff[i].icon.rectTransform.pivot = new Vector2(1, 1);
            EventTrigger trigger = m_Buff[i].icon.gameObject.AddComponent<EventTrigger>();
            trigger.triggers = entyList;
            // Icons stack downward from the top-right corner 45 units apart (35 size + 10 gap):
            // slot 0 sits at y = -10 and slot 6 at -10 - 6*45 = -280.
            m_Buff[i].icon.rectTransform.anchoredPosition = new Vector2(-10, -(10 + (width + 10) * i));
            m_Buff[i].icon.gameObject.SetActive(false);
            m_ChildList.Add(m_Buff[i].icon);
        }

		if (transform.FindChild("AwayFromFighting") == null) {
			GameObject awayFromFightingObj = new GameObject();
			awayFromFightingObj.name = "AwayFromFighting";
			awayFromFightingObj.transform.SetParent(transform, false);
			m_AwayFromFighting = awayFromFightingObj.AddComponent<Image>();
			m_AwayFromFighting.rectTransform.anchorMin = new Vector2(1, 1);
			m_AwayFromFighting.rectTransform.anchorMax = new Vector2(1, 1);
			m_AwayFromFighting.rectTransform.pivot = new Vector2(1, 1);
            m_AwayFromFighting.rectTransform.anchoredPosition = new Vector2(-m_Border.x, -m_Border.y);
            // The bar starts at zero width and only widens in UpdateAwayFromFigthing.
            m_AwayFromFighting.rectTransform.sizeDelta = new Vector2(0, m_Border.z);
			m_AwayFromFighting.color = new Color(0.486f, 0.455f, 0.337f, 1f);
		} else {
			m_AwayFromFighting = transform.FindChild("AwayFromFighting").GetComponent<Image>();
		}
		m_ChildList.Add (m_AwayFromFighting);

        m_Animator = GetComponent<Animator>();

        m_MonsterAttackPlayer = Singleton<TCIconManager>.Instance.CreateMonsterAttackPlayer();
        m_MonsterAttackMonster = Singleton<TCIconManager>.Instance.CreateMonsterAttackMonster();
	}

    protected override void SetWidth(float w)
    {
        base.SetWidth(w);
        m_AwayFromFigthingMaxSize = new Vector2(width - m_Border.x * 2, m_Border.z);
    }

    protected override void SetHeight(float h)
    {
        base.SetHeight(h);

        // Each slot's bottom edge is its height minus its (negative) y position. For slot 2 that
        // is 35 - (-100) = 135. If this exceeds the height left after m_Border.y and m_Border.z,
        // the slot is hidden, and visable records this for SetBuff.
        for (int i = 0; i < m_Buff.Length; i++)
        {
            float y = m_Buff[i].icon.rectTransform.sizeDelta.y - m_Buff[i].icon.rectTransform.anchoredPosition.y;
            if (y > (h - m_Border.y - m_Border.z))
            {
                m_Buff[i].visable = false;
                m_Buff[i].icon.gameObject.SetActive(false);
            }
            else
            {
                m_Buff[i].visable = true;
                // A slot that fits is shown only while it holds a buff and the cell is neither
                // Invalid nor Lock.
                m_Buff[i].icon.gameObject.SetActive(m_Buff[i].buff != null &&
                    status != TCActor.ActorStatus.Invalid && status != TCActor.ActorStatus.Lock);
            }
        }
    }

    public override float progress
    {
        get { return base.progress; }
        set
        {
            base.progress = value;
            // The gray overlay fills the part not covered by progress. UpdateUI sets progress to
            // hp/hpMax, so a monster at 25% HP gets a 0.75 fill.
            m_IconGray.fillAmount = (1f - value);
        }
    }

    /// <summary>
    /// Linear search over the slots; returns null when the object is not one of the icons.
    /// </summary>
    private BuffData GetBuffByIconObj(GameObject icon)
    {
        foreach (BuffData b in m_Buff)
        {
            if (b.icon.gameObject == icon)
                return b;
        }
        return null; 
    }
    /// <summary>
    /// The tips window is fetched from UIManager once and cached. Cancelling the pending close
    /// keeps the window open when the pointer moves straight from one icon to another.
    /// </summary>
    private void OnBuffPointEnter(BaseEventData eventData)
    {
        PointerEventData pointEvent = eventData as PointerEventData;
        BuffData buff = GetBuffByIconObj(pointEvent.pointerEnter);
        if (buff != null && buff.buff != null)
        {
            if (m_BuffTipsWnd == null)
                m_BuffTipsWnd = Singleton<UIManager>.Instance.GetUI<UIMonsterBuffTips>();
            m_BuffTipsWnd.Open(buff.buff, monster, buff.icon);

            Singleton<TCCursorManager>.Instance.OnNormal();
            CancelInvoke("CloseMonsterBuffTips");
        }
    }
    /// <summary>
    /// The close waits 0.1 s and is skipped while the pointer is already inside the tips window.
    /// This gives the pointer time to move from the icon onto the window.
    /// </summary>
    private void OnBuffPointExit(BaseEventData eventData)
    {
        if (m_BuffTipsWnd != null && !m_BuffTipsWnd.pointEnter)
        {
            Invoke("CloseMonsterBuffTips", 0.1f);
        }
    }

    private void CloseMonsterBuffTips()
    {
       // Rechecked because the pointer may have entered the window during the 0.1 s delay. After
       // closing, the cursor returns to its mode for this cell.
       if (m_BuffTipsWnd != null && !m_BuffTipsWnd.pointEnter)
        {
           
            m_BuffTipsWnd.Close();

            // open cell tips
            Singleton<TCCursorManager>.Instance.OnCell(this);
        }
    }

    public override void Unknow()
    {
        base.Unknow();
        // Passing false hides every slot, whether or not it holds a buff.
        OnSetBuff(false);
    }

    public override void Lock()
    {
        m_Hp.enabled = false;
        base.Lock();
    }
    /// <summary>
    /// Undoes Lock and Invalid: the animator resumes at normal speed, HP shows, the bar collapses
    /// and the icons holding buffs reappear.
    /// </summary>
    public override void Unlock()
    {
        animator.speed = 1;
        m_Hp.enabled = true;
        m_AwayFromFighting.rectTransform.sizeDelta=new Vector2(0,m_Border.y);
        OnSetBuff(true);
        base.Unlock();
    }

	public override void UpdateUI ()
	{
        base.UpdateUI();
		if (monster != null) {

            // Cancelling before restarting makes a second max-HP change begin a fresh pulse
            // instead of running two timers.
            if (m_oldHpMax != monster.combat.properties.hpMax)
            {
                m_Hp.transform.localScale = new Vector3(1, 1, 1);
                CancelInvoke("HpAnimation");
                InvokeRepeating("HpAnimation", 0, 0.1f);
            }
            m_oldHpMax = monster.combat.properties.hpMax;

			// Current HP is truncated to an int for display only.
			m_Hp.text = (int)monster.hp + "/" + monster.combat.properties.hpMax;

            if (monster != null)
            {
                float p = monster.hp / monster.combat.properties.hpMax;
                progress = p;
            }
		}
	}

	/// <summary>
	/// Expects an attached monster. While bAwayFromFighting is true, the first call collapses and
	/// hides the bar and later calls do nothing. Otherwise the bar is shown at maxWidth *
	/// awayFromFigthTimeRatio, e.g. 100 * 0.4 = 40 wide.
	/// </summary>
	public void UpdateAwayFromFigthing ()
	{
        if (monster.combat.bAwayFromFighting && m_AwayFromFighting.enabled)
        {
            m_AwayFromFighting.rectTransform.sizeDelta = new Vector2(0, m_Border.y);
            m_AwayFromFighting.enabled = false;
        }
        else if(!monster.combat.bAwayFromFighting)
        {
            m_AwayFromFighting.enabled = true;
            float t = monster.combat.awayFromFigthTimeRatio;
            float x = m_AwayFromFigthingMaxSize.x * t;
            m_AwayFromFighting.rectTransform.sizeDelta = new Vector2(x, m_Border.y);
		}
	}

    /// <summary>
    /// Runs every 0.1 s until TextAnimation reports a finished grow-and-shrink cycle, then stops
    /// and snaps the scale back to exactly 1.
    /// </summary>
    private void HpAnimation()
    {
        if (!TextAnimation(m_Hp.transform, ref m_bGoldAnimReverse))
        {
            CancelInvoke("HpAnimation");
            m_Hp.transform.localScale = new Vector3(1, 1, 1);
        }
    }
    /// <summary>
    /// Returns false only when the shrink phase ends, and resets breverse so the next pulse starts
    /// by growing. Worked case: from 1 toward 1.2 the gap is 0.2*sqrt(3) ≈ 0.346. After three steps
    /// it is ≈ 0.009, under the 0.02 threshold, so the fourth tick flips direction.
    /// </summary>
    private bool TextAnimation(Transform target, ref bool breverse)
    {
        if (breverse)
        {
            if (Vector3.Distance(target.transform.localScale, m_TextScale) > 0.02f)
            {
                target.localScale = Vector3.Lerp(target.localScale, m_TextScale, 0.01f * m_TextAnimSpeed);
            }
            else
            {
                breverse = false;
            }
        }
        else
        {
            if (Vector3.Distance(target.localScale, new Vector3(1, 1, 1)) > 0.02)
            {
                target.localScale = Vector3.Lerp(target.localScale, new Vector3(1f, 1f, 1f), 0.01f * m_TextAnimSpeed);
            }
            else
            {
                breverse = true;
                return false;
            }
        }
        return true;
    }

    #region buff

    public void OnSetBuff(bool b)
    {
        foreach (BuffData b2 in m_Buff)
        {
            if (b2.buff != null)
            {
                b2.icon.gameObject.SetActive(b);
            }
            else
            {
                b2.icon.gameObject.SetActive(false);
            }
        }
    }

    public override void ClearUI()
    {
        base.ClearUI();
        OnClearBuff();
    }

    public class BuffData
    {
        public Image icon;
        public TCBuffInstance buff;
        public TCCellMonster monsterCell;
        public bool visable;
        public BuffData(TCCellMonster cell)
        {
            monsterCell = cell;
        }
        /// <summary>
        /// Leaves visable alone, so the fit computed in SetHeight carries over when the slots are
        /// refilled.
        /// </summary>
        public void Clear()
        {
            icon.sprite = null;
            buff = null;
            icon.gameObject.SetActive(false);
        }
        /// <summary>
        /// A null buff leaves the slot as it was. Otherwise the icon is hidden again when the cell
        /// is Invalid or Lock, or when the slot does not fit.
        /// </summary>
        public void SetBuff(TCBuffInstance buff)
        {
            if (buff != null)
            {
                this.buff = buff;
                icon.sprite = Singleton<TCIconManager>.Instance.CreateBuffIconSprite(buff.config.icon);
                icon.gameObject.SetActive(true);
                if (monsterCell.status == TCActor.ActorStatus.Invalid ||
                    monsterCell.status == TCActor.ActorStatus.Lock ||
                    visable == false)
                {
                    icon.gameObject.SetActive(false);
                }
                else
                {
                    icon.gameObject.SetActive(true);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// The listener is removed from the previous monster before base.AttachActor replaces the
    /// actor. Otherwise that monster's attribute changes would keep refreshing this cell.
    /// </summary>
    public override void AttachActor(TCActor actor)
    {
        if (monster != null)
            monster.combat.UnregisterAttrListener(this);

        base.AttachActor(actor);

        if(monster!=null)
            monster.combat.RegisterAttrListener(TCCombat.CombatAttrType.Attr,this);

        m_AwayFromFighting.enabled = false;

        Singleton<TCBuffQueue>.Instance.RegisterMonsterBuffListener(this);
    }

    /// <summary>
    /// The attribute listener and the buffs are always dropped. The buff listener and the base
    /// detach happen only when there is no monster or it cannot be reborn, so a monster that can be
    /// reborn stays attached to the cell.
    /// </summary>
    public override void DetachActor()
    {
        OnClearBuff();

        if (monster != null)
            monster.combat.UnregisterAttrListener(this);

        if (monster == null || monster.combat.bCanReborn == false)
        {
            Singleton<TCBuffQueue>.Instance.UnregitserMonsterBuffListener(this);
            base.DetachActor();
        }
    }

    public void OnMonsterBuffUpdate(TCBuffInstance buff, TCBuffQueue.BuffOperate op)
    {
        // Changes to hidden buffs leave the slots untouched.
        if (buff.config.visable == false)
            return;

        // Rebuilds every slot from the full list, e.g. [A visible, B hidden, C visible] fills slot
        // 0 with A and slot 1 with C. Visible buffs past the seventh are not shown.
        List<TCBuffInstance> blist = Singleton<TCBuffQueue>.Instance.GetMonsterBuffList(this.monster);
        foreach (BuffData bd in m_Buff)
        {
            bd.Clear();
        }

        int index = 0;
        foreach (TCBuffInstance b in blist)
        {
            if(b.config.visable && index < m_Buff.Length)
            {
                m_Buff[index].SetBuff(b);
                index++;
            }
        }
    }

    private void OnClearBuff()
    {
        for (int i = 0; i < m_Buff.Length; i++)
        {
            m_Buff[i].Clear();
        }
    }

    /// <summary>
    /// Both throw methods hand the amount to the player's combat with this cell as the source.
    /// </summary>
    public void OnThrowExp(int exp)
    {
        Singleton<TCPlayerManager>.Instance.player.combat.ThrowExp(exp, this);
    }

    public void OnThrowGold(int gold)
    {
        Singleton<TCPlayerManager>.Instance.player.combat.ThrowGold(gold, this);
    }

    /// <summary>
    /// Cancelling the pending end first means repeated attacks push the 0.5 s border effect back
    /// rather than ending it early.
    /// </summary>
    public void Attack(bool targetIsMonster)
    {
        if (!m_Shake.isshakeCamera)
        {
            m_Shake.isshakeCamera = true;
        }
        if (targetIsMonster)
        {
            m_BorderBg.sprite = m_MonsterAttackMonster;
        }
        else
        {
            m_BorderBg.sprite = m_MonsterAttackPlayer;
        }
        CancelInvoke("OnAttackEffectEnd");
        Invoke("OnAttackEffectEnd", 0.5f);
    }

    private void OnAttackEffectEnd()
    {
        OnShakeEnd();
    }

    /// <summary>
    /// Always uses the attack-player border, and adds the under-attack click effect and click
    /// sound.
    /// </summary>
    public void UnderAttack()
    {
        if (!m_Shake.isshakeCamera)
        {
            m_Shake.isshakeCamera = true;
        }

        m_BorderBg.sprite = m_MonsterAttackPlayer;
        clickEffect.PlayEffect(TCClickEffectManager.ClickType.UnderAttack);
        clickAudioSource.Click();
        CancelInvoke("OnAttackEffectEnd");
        Invoke("OnAttackEffectEnd", 0.5f);
    }

    /// <summary>
    /// When set, Update restarts the shake each time one finishes while the cell is Unlock.
    /// Shake(false) gives a single burst instead.
    /// </summary>
    protected bool m_bShakeCell;
    public void Shake(bool bKeep)
    {
        if (bKeep)
        {
            m_bShakeCell = true;
        }
        else
        {
            shake.isshakeCamera = true;
        }
    }
    public void StopShake()
    {
        m_bShakeCell = false;
        shake.isshakeCamera = false;
    }
    void Update()
    {
        if (m_bShakeCell && status == TCActor.ActorStatus.Unlock && shake.isshakeCamera == false)
        {
            shake.isshakeCamera = true;
        }
    }

    /// <summary>
    /// Reuses the attack-monster border sprite and the same 0.5 s ending as Attack.
    /// </summary>
    public void Cure()
    {
        m_BorderBg.sprite = m_MonsterAttackMonster;
        CancelInvoke("OnAttackEffectEnd");
        Invoke("OnAttackEffectEnd", 0.5f);
    }

    protected override void OnPointerEnter()
    {
        base.OnPointerEnter();
    }

    /// <summary>
    /// The animator stays paused until Unlock sets its speed back to 1. A monster that can be
    /// reborn gets Reborn two seconds later.
    /// </summary>
    public override void Invalid ()
	{
        animator.speed = 0;
		base.Invalid ();
        if (monster != null)
        {
            if (monster.combat.bCanReborn)
            {
                Invoke("Reborn", 2f);
            }
        }
	}

    private void Reborn()
    {
        monster.Reborn();
    }

    /// <summary>
    /// Any attribute type triggers a full UpdateUI.
    /// </summary>
    public void OnAttrUpdate(TCCombat.CombatAttrType type,TCCombat combat)
    {
        UpdateUI();
    }

    protected override void CreateAudio()
    {
        base.CreateAudio();
        m_BuffAudioSource = new TCMonsterBuffAudioSource(this);
    }

    private void CancelAudioTriggerBuff()
    {
        // The flag is static, so clearing it affects every monster cell.
        TCMonsterBuffAudioSource.bTriggerBuff = false;
    }
}
