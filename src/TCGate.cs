/*
 * A gate actor. Clicking it while it is unlocked moves the current level into the room named in
 * the gate's config.
 */
using UnityEngine;

public class TCGate : TCActor
{
    public TCGate(TCActorConfig config) : base(config)
    { }

    override public bool UnlockActor()
    {
        base.UnlockActor();
        return true;
    }

    public TCGateConfig gateConfig
    {
        get { return config as TCGateConfig; }
    }

    protected override bool ClickedByPlayer(TCPlayer player)
    {
		if (status == ActorStatus.Unlock)
        {
            // Returns true only when the room changes. Clicking while already in the target room
            // does nothing.
            if (Singleton<TCChapterManager>.Instance.curChapter.curLevel.curRoom.id != gateConfig.roomId)
            {
                Singleton<TCChapterManager>.Instance.curChapter.curLevel.EnterRoom(gateConfig.roomId, true);
                return true;
            }
            return false;
        }

        return false;
    }
}
