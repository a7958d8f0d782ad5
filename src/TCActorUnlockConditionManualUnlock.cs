using UnityEngine; 
 
/// <summary>
/// Unlock condition that adds no checks or listeners of its own; all behaviour comes from the base
/// class.
/// </summary>
public class TCActorUnlockConditionManualUnlock : TCActorUnlockCondition 
{ 
    public TCActorUnlockConditionManualUnlock(TCActor actor, string param, TCActorUnlockCondition.UnlockAction action)
        :base(actor, param, action)
    {
    }

    ~TCActorUnlockConditionManualUnlock()
    {
    }
}
