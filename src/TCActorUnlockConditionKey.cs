/*
 * Unlocks an actor by spending a key item, checked on every click of that actor. The constructor
 * reads the key item id from param, falling back to 0 with a logged error. It then subscribes to
 * the actor's Click event. A click passes while the actor is Lock and the player is999Level or
 * holds the key in the bag, in which case one key is removed.
 */
using UnityEngine;

public class TCActorUnlockConditionKey : TCActorUnlockCondition, TCActor.IActorAction{
    public enum KeyType {
        Golden,
        Sliver
    } 

    protected int keyId;
    protected KeyType m_KeyType;
	
    public TCActorUnlockConditionKey(TCActor actor, string param, TCActorUnlockCondition.UnlockAction action) :
    base(actor, param, action) {
        if(!int.TryParse(param, out keyId)) {
            Debug.LogError("解析解锁条件：TCActorUnlockConditionKey参数时出错：" + param);
            keyId = 0;
        }
        // 2001 maps to Sliver and 2002 maps to Golden. Any other id keeps the enum default,
        // Golden.
        if(keyId == 2001) {
            m_KeyType = KeyType.Sliver;
        }
        else if(keyId == 2002) {
            m_KeyType = KeyType.Golden;
        }
        
        actor.RegisterActionListener(TCActor.ActionType.Click, this);
    }

    /// <summary>
    /// Runs when the garbage collector finalizes the object, and takes it off the actor's listener
    /// lists.
    /// </summary>
    ~TCActorUnlockConditionKey() {
        actor.UnregisterActionListener(this);
    }

    public KeyType keyType { get { return m_KeyType; } }

	public void OnActorAction(TCActor cell, TCActor.ActionType type){
        Check();
	}

    protected override bool onCheck() {
        if(actor.status == TCActor.ActorStatus.Lock) {
            if (TCPlayerManager.Instance.player.is999Level) {
                return true;
            }
            TCItemInstance item = TCItemQueue.Instance.GetItemInstanceByItemId(keyId, TCItemQueue.ItemPosition.Bag);
            if (item != null) {
                TCItemQueue.Instance.RemoveItemInstance(item, 1, TCItemQueue.ItemPosition.Bag, false);

                return true;
            }
        }

        return false;
    }
}
