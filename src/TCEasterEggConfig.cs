/*
 * Easter-egg config: award condition, icon, manual-invalid flag and multi-trigger flag.
 */
using UnityEngine;

public class TCEasterEggConfig : TCActorConfig
{
    public string awardCondition;
    public int replaceIcon;
    public bool manualInvalid;
    public bool mulTrigger;
}
