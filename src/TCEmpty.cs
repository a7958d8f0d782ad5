/*
 * A placeholder actor that marks itself unlocked in Initialize without any base setup and ignores
 * every player click.
 */
using UnityEngine;

public class TCEmpty : TCActor
{
    public TCEmpty(TCActorConfig config) : base(config)
    { }

    override public void Initialize(bool autoUnlock, bool playEffect)
    {
        m_Status = ActorStatus.Unlock;
    }

    override protected bool ClickedByPlayer(TCPlayer player) 
    {
        return false;
    }
}
