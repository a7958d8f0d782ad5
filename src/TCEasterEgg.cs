/*
 * An easter-egg actor that finishes when clicked and destroys itself unless its config asks for
 * manual invalidation. An award condition created in Initialize blocks clicks for as long as it is
 * non-null.
 */
using UnityEngine;

public class TCEasterEgg : TCActor
{
    private TCActorUnlockCondition m_AwardCondition;

    public TCEasterEgg(TCActorConfig config) : base(config)
    {
    }

    override public bool UnlockActor()
    {
        base.UnlockActor();
        return true;
    }
    
    public TCActorUnlockCondition awardCondition
    {
        get { return m_AwardCondition; }
    }

    public TCEasterEggConfig easterEggConfig
    {
        get { return config as TCEasterEggConfig; }
    }

    protected override bool ClickedByPlayer(TCPlayer player)
    {
		// Single-trigger eggs respond only while Unlock; multi-trigger eggs also respond once they
		// are Finish.
		if ((!easterEggConfig.mulTrigger && status == ActorStatus.Unlock) ||
		    (easterEggConfig.mulTrigger && (status == ActorStatus.Unlock || status == ActorStatus.Finish)))
        {
			if (m_AwardCondition == null)
			{
				TriggerEasterEgg();
				return true;
			}
        }
        return false;
    }

    override public void Initialize(bool autoUnlock, bool playEffect)
    {
        base.Initialize(autoUnlock, playEffect);
        // Created after base initialization. A null result leaves the egg clickable.
        m_AwardCondition = Singleton<TCUnlockConditionManager>.Instance.CreateActorAwardCondition(this);
    }

    public bool TriggerEasterEgg()
    {
        Finish();

        // With manualInvalid set, the egg is finished but is not destroyed here.
        if (!easterEggConfig.manualInvalid)
        {
            DestorySelf();
        }
        return true;
    }

    override protected void Invalid()
    {
        if (awardCondition != null)
        {
            awardCondition.Finish();
        }
        base.Invalid();
    }
}
