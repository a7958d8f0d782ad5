/// <summary>
/// 技能：致命偷汤之火
/// </summary>
public class TCItemEffect_10014 : TCItemEffect
{
    public TCItemEffect_10014(TCItemInstance item) : base(item) 
    {
    }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCMonster targetMonster = targetPicker.target as TCMonster;
            // Revival needs a dead TCMonster; a living monster or another kind of target returns
            // false, and a null target logs an error first.
            if( targetMonster != null && targetMonster.alive == false )
            {
                // Success is reported right after Reborn is called.
                targetMonster.Reborn();
                return true;
            }
        }
        else
        {
            UnityEngine.Debug.LogError("技能TCItemEffect10014在选取目标时出错");
        }
        return false;
    }

    protected virtual void Invalid()
    {
    }
}
