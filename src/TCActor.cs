/*
 * Models one clickable board actor as a state machine that moves from Unknow to Lock to Unlock,
 * and then to Finish or Invalid. The shared TCUnlockConditionManager supplies the conditions that
 * gate the reveal step and the unlock step. Each status change is mirrored onto the attached
 * TCCell. Each change is also broadcast to listeners registered per ActionType. A talk queue plays
 * speech bubbles one after another, and OnTalkFinish advances it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TCActor {
    public enum ActionType {
        PointEnter,
        PointExit,
        Click,
        Unknown,
        Unlock,
        Finish,
        Invalid,
    }

    public enum ActorStatus{
        Unknow,
        Lock,
        Unlock,
        Finish,
        Invalid,
        Init,
        Null,
        Unvisable
    }

    public interface IActorAction{
        void OnActorAction(TCActor cell, ActionType type);
    }

	/////////////////////public
	public TCCell cell;
	/// <summary>
	/// When true, TriggerAward runs no award script.
	/// </summary>
	public bool phantasm;

	/// <summary>
	/// Status starts as Unknow. Each actor takes the next value of a static counter as its oid, so
	/// the first actor built gets 1.
	/// </summary>
	public TCActor(TCActorConfig config){
		m_Config 	= config;
		m_Status 	= ActorStatus.Unknow;
        m_Oid       = CreateOid();
	}

    public int oid{
        get{
            return m_Oid;
        }
    }
    public ActorStatus status { get{ return m_Status; } }

	/// <summary>
	/// Reads and writes the active flag of the cell's GameObject, so a cell must be attached.
	/// </summary>
	public bool visiable {
		get{
			return cell.gameObject.activeSelf;
		}

		set {
			cell.gameObject.SetActive(value);
		}
	}
    public virtual TCActorConfig config { get {return m_Config;} }
    public TCActorDialogue dlg { get{ return m_Dlg; } }
    public TCActorUnlockCondition unlockCondition { get { return m_UnlockCondition; } }
    public TCActorUnlockCondition unknownkCondition { get { return m_UnknownCondition; } }

    public void SetUnlcokCondition(TCActorUnlockCondition condition) {
        m_UnlockCondition = condition;
    }

    public void SetUnknownCondition(TCActorUnlockCondition condition) {
        m_UnknownCondition = condition;
    }
    
    /// <summary>
    /// The order matters because UnknownUnlock only acts while the status is Unknow. The actor is
    /// first reset to Unknow, and it is revealed at once when no unknown condition was created.
    /// With autoUnlock, a second UnknownUnlock call just returns false if the actor is already
    /// revealed, and UnlockActor then moves it from Lock to Unlock.
    /// </summary>
    public virtual void Initialize(bool autoUnlock, bool playEffect = true) {
        if(dlg != null) {
            dlg.Initialize();
        }

        TCActorUnlockCondition condition = TCUnlockConditionManager.Instance.CreateActorUnknownCondtion(this);
        SetUnknownCondition(condition);

        ActorUnknow();
        //如果没有未知显示条件，就默认触发一次显示
        if(unknownkCondition == null) {
            UnknownUnlock();
        }

        if(autoUnlock) {
            UnknownUnlock();
            UnlockActor();
        }

        // Relies on the implicit bool conversion of the Unity object, which is false for a null or
        // destroyed cell.
        if(playEffect && cell) {
            cell.otherEffectPlayer.PlayEffect(TCClickEffectManager.ClickType.CallMonster, new Vector2(cell.width, cell.height));
            cell.audioSource.Born();
        }
    }

    public void ActorUnknow() {
        m_Status = ActorStatus.Unknow;
        cell.Unknow();
    }

    /// <summary>
    /// Returns true only when it performs the Unknow to Lock step. That step fires the Unknown
    /// listeners, creates the unlock condition and locks the cell. With no condition, the actor is
    /// unlocked immediately, so it ends in Unlock within one call.
    /// </summary>
    public virtual bool UnknownUnlock(){
        if(status == ActorStatus.Unknow) {
            m_Status = ActorStatus.Lock;
            FireAllActionListeners(ActionType.Unknown);
            cell.UnknownUnlock();
            // 创建解锁条件对象
            var unlockCondition = TCUnlockConditionManager.Instance.CreateActorUnlockCondtion(this);
            SetUnlcokCondition(unlockCondition);
            LockActor();
            if (unlockCondition == null) {
                UnlockActor();
            }
            
            return true;
        }

        return false;
    }

	/// <summary>
	/// Acts only from Lock. The cell is updated before the Unlock listeners run, so listeners see
	/// the new cell state. Any other status returns false.
	/// </summary>
	public virtual bool UnlockActor() {
		if(status == ActorStatus.Lock){
			m_Status  = ActorStatus.Unlock;
            if(this.cell != null)
            {
			    cell.Unlock();
            }
			FireAllActionListeners(ActionType.Unlock);
            return true;
		}

        return false;
	}

	/// <summary>
	/// Without a cell, the status is left unchanged.
	/// </summary>
	public virtual void LockActor() {
        if(cell != null) {
            m_Status = ActorStatus.Lock;
		    cell.Lock();
        }
	}

    /// <summary>
    /// Sets Finish from any status. Listeners run before the award script, and the cell is
    /// refreshed last.
    /// </summary>
    public virtual void Finish() {
        m_Status = ActorStatus.Finish;
        FireAllActionListeners(ActionType.Finish);
        TriggerAward();
        if(cell != null){
            cell.UpdateUI();
            cell.Finish();
        }
    }
    
    /// <summary>
    /// Only invalidates the actor. DestorySelf also asks TCActorManager to drop it.
    /// </summary>
    public virtual void Destory() {
        Invalid();
    }

    protected void DestorySelf() {
        Invalid();
        TCActorManager.Instance.DestroyActor(this);
    }

    /// <summary>
    /// Both conditions get their Finish call so they can release whatever they hooked. Invalid
    /// listeners fire after the cell is updated.
    /// </summary>
    protected virtual void Invalid() {
        m_Status = ActorStatus.Invalid;
        if(m_UnknownCondition != null) {
            m_UnknownCondition.Finish();
        }

        if(m_UnlockCondition != null) {
            m_UnlockCondition.Finish();
        }

        if(cell != null) {
            cell.Invalid();
        }
        FireAllActionListeners(ActionType.Invalid);
    }

    public void SetDialogue(TCActorDialogue dlg) {
        m_Dlg = dlg;
    }

    /// <summary>
    /// One pending speech bubble. A sprite, when set, is shown instead of msg.
    /// </summary>
    class TalkData{
        public Sprite sp;
        public string msg;
        public TCActor actor;
        public float time;
        public Game.UI.UITalkBubble talkBubble;

        public void BeginTalk() {
            if(sp != null) {
                talkBubble = Game.UI.UIManager.OpenTalkBubble(sp, actor, time);
            }
            else {
                talkBubble = Game.UI.UIManager.OpenTalkBubble(msg, actor, time);
            }
        }

        public void StopTalk() {
            if(talkBubble != null) {
                talkBubble.Close();
            }
        }
    }

    /// <summary>
    /// Stays true until OnTalkFinish clears the current entry.
    /// </summary>
    public bool IsTalking {
        get{
            return m_CurTalkData != null;
        }
    }

    /// <summary>
    /// Same queueing as OnTalk(string), but it shows an icon sprite looked up by id.
    /// </summary>
    public void OnTalkImage(int id, bool immediately = false, float time = 10f) {
        TalkData td = new TalkData();
        td.sp = TCIconManager.Instance.CreateActorDialogueSprite(id);
        td.actor = this;
        td.time = time;
        // With immediately, the current bubble is closed and queued entries are dropped. The new
        // entry then follows the branch chosen by IsTalking below.
        if(immediately && m_CurTalkData != null) {
            m_CurTalkData.StopTalk();
            m_TalkDataQueue.Clear();
        }

        if(IsTalking) {
            m_TalkDataQueue.Enqueue(td);
        }
        else {
            m_CurTalkData = td;
            m_CurTalkData.BeginTalk();
        }
    }

    /// <summary>
    /// Text that resolves to String.Empty produces no bubble.
    /// </summary>
    public void OnTalk(int id, bool immediately = false, float time = 8f) {
        string msg = TCActorDialogueManager.Instance.GetDialogueText(id);
        if(msg != String.Empty) {
            OnTalk(msg, immediately, time);
        }
    }

    /// <summary>
    /// 有连续说话时使用队列依次说完
    /// </summary>
    /// <param name="immediately">立刻打断原来说话，使用参数后清空说话队列.</param>
    public void OnTalk(string msg, bool immediately = false, float time = 8f) {
        TalkData td = new TalkData();
        td.msg = msg;
        td.actor = this;
        td.time = time;
        if(immediately && m_CurTalkData != null) {
            m_CurTalkData.StopTalk();
            m_TalkDataQueue.Clear();
        }

        if(IsTalking) {
            m_TalkDataQueue.Enqueue(td);
        }
        else {
            m_CurTalkData = td;
            m_CurTalkData.BeginTalk();
        }
    }

    /// <summary>
    /// Starts the next queued bubble. An Invalid actor discards its queue instead, so nothing more
    /// is said.
    /// </summary>
    public void OnTalkFinish() {
        m_CurTalkData = null;
        if(m_TalkDataQueue.Count > 0) {
            if(status == ActorStatus.Invalid) {
                m_TalkDataQueue.Clear();
            }
            else {
                m_CurTalkData = m_TalkDataQueue.Dequeue();
                m_CurTalkData.BeginTalk();
            }
        }
    }

    /// <summary>
    /// The award string is a script id read with int.Parse, which throws on non-numeric text. The
    /// cell's award display is cleared after the script runs.
    /// </summary>
    protected virtual void TriggerAward() {
        if(!phantasm) {
            if(config.award != null && config.award != string.Empty) {
                TCScriptManager.Instance.ExcuteScript(this, int.Parse(config.award));
                cell.ClearAward();
            }
        }
    }

    /// <summary>
    /// The result combines the subclass's own click handling with any effect of the Click
    /// listeners. Example: a locked actor with a key condition gets false from ClickedByPlayer,
    /// then the Click listener unlocks it. oldStatus Lock and the new status Unlock turn the result
    /// into true.
    /// </summary>
    public bool Clicked() {
        if(status == ActorStatus.Invalid) {
            return false;
        }

        bool result = ClickedByPlayer(TCPlayerManager.Instance.player);

        // 发送点击事件前要先更新UI状态
        if(status != ActorStatus.Invalid) {
            OnActorUpdate();
        }

        var oldStatus = status;
        FireAllActionListeners(ActionType.Click);

        if(oldStatus == ActorStatus.Lock && status == ActorStatus.Unlock) {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// The base class refuses clicks while the actor is hidden, locked or invalid, and accepts
    /// every other status.
    /// </summary>
    protected virtual bool ClickedByPlayer(TCPlayer player) {
        if (status == ActorStatus.Lock || status == ActorStatus.Invalid || status == ActorStatus.Unknow) {
            return false;
        }

        return true;
    }

    public virtual void OnPointEnter() {
        FireAllActionListeners(ActionType.PointEnter);
    }

    public virtual void OnPointExit() {
        FireAllActionListeners(ActionType.PointExit);
    }

    protected virtual void OnActorUpdate() {
        if(cell != null) {
            cell.UpdateUI();
        }
    }
    
    public virtual void Update(float deltaTime) {
    }

    public void PlayDamageEffect(int id, bool isLoop) {
        if(cell != null && status != ActorStatus.Lock && status != ActorStatus.Unknow) {
            if(isLoop) {
                //非消息 淡入淡出 0.5s渐变出现场景效果显示 0.5s显示 1s渐变消失
                cell.damageEffectShower.Play(id, false, 0); 
            }
            else {
                //消息类型 处理 1s居中显示
                cell.damageEffectShower.Play(id, false, 4);
            }
        }
    }

    /// <summary>
    /// The per-type list is created on first use, and the same listener is stored at most once per
    /// type.
    /// </summary>
    public void RegisterActionListener(ActionType type, IActorAction i) {
        if(!m_ClickListeners.ContainsKey(type)) {
            m_ClickListeners.Add(type, new List<IActorAction>());
        }

        if(!m_ClickListeners[type].Contains(i)) {
            m_ClickListeners[type].Add(i);
        }
    }

    /// <summary>
    /// Removes the listener from the first list that holds it and stops there. Entries under other
    /// types remain.
    /// </summary>
    public void UnregisterActionListener(IActorAction i) {
        foreach(var list in m_ClickListeners.Values) {
            if(list.Remove(i)) {
                return;
            }
        }
    }

    private void FireAllActionListeners(ActionType type) {
        if(m_ClickListeners.ContainsKey(type)) {
            // The loop is by index so listeners can be added while it runs; Count is read on every
            // pass. A listener that removes itself (or one before it) leaves the next at its index.
            for(int i=0; i<m_ClickListeners[type].Count; ++i) {
                IActorAction listener = m_ClickListeners[type][i];
                listener.OnActorAction(this, type);
                // Example: listeners [A, B] with A removing itself. B shifts to index 0, i drops
                // to -1, and the next pass runs B at 0.
                if(i < m_ClickListeners[type].Count && m_ClickListeners[type][i] != listener) {
                    --i;
                }
            }
        }
    }

    public void OnUseItem(TCItemInstance item, bool bFlag) {
        if(cell != null) {
            cell.OnUseItem(item, bFlag);
        }
    }

    /// <summary>
    /// Shared by every actor and never reset, so oids are unique and increase in construction
    /// order.
    /// </summary>
    private static int m_OidCounter = 0;
    private static int CreateOid() {
        return ++m_OidCounter;
    }

	/////////////////protected
	protected ActorStatus 	m_Status;

	protected int m_Oid;

	protected TCActorConfig m_Config;

    protected TCActorDialogue m_Dlg;

    private TCActorUnlockCondition m_UnlockCondition;
    private TCActorUnlockCondition m_UnknownCondition;

    TalkData m_CurTalkData;
    Queue<TalkData> m_TalkDataQueue = new Queue<TalkData>();

    /// <summary>
    /// Holds listeners for every ActionType, not only Click.
    /// </summary>
    private Dictionary<ActionType, List<IActorAction>> m_ClickListeners = new Dictionary<ActionType, List<IActorAction>>();
}
