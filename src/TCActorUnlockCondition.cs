/// <summary>
/// Base unlock condition. Check asks onCheck, which passes unconditionally here. On success it sets
/// unlocked, runs the optional callback and then calls Finish. Subclasses supply the real test in
/// onCheck and any cleanup in Finish. Check is protected, so only subclasses decide when to test.
/// The constructor and ParseParam leave param unused.
/// </summary>
public class TCActorUnlockCondition {
    public delegate bool UnlockAction();

	protected TCActorUnlockCondition.UnlockAction m_unlockAction;
    protected TCActor m_Actor;

    public bool unlocked;

    public TCActorUnlockCondition(TCActor actor, string param, TCActorUnlockCondition.UnlockAction action) {
        m_Actor = actor;
        unlocked = false;
        m_unlockAction = action;
    }

    public TCActor actor { get { return m_Actor; } }

    protected bool Check() {
        bool result = onCheck();
        if(result) {
            unlocked = true;
            // 回调解锁后要做的事情
            if(m_unlockAction != null) {
                m_unlockAction();
            }
            Finish();
        }

        return result;
    }

    protected virtual bool onCheck() {
        return true;
    }

	public void ParseParam(string param) {
	}

    public virtual void Finish() {
    }
}
