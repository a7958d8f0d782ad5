/// <summary>
/// 技能：致命偷玉米之火
/// </summary>
public class TCItemEffect_10013 : TCItemEffect
{
    public TCItemEffect_10013(TCItemInstance item) : base(item) 
    {
    }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCMonster targetMonster = targetPicker.target as TCMonster;
            // Only a dead monster can be revived; a live one or a non-monster returns false, and a
            // null target is also logged as an error.
            if( targetMonster != null && targetMonster.alive == false )
            {
                // The use succeeds as soon as Reborn has been called.
                targetMonster.Reborn();
                return true;
            }
        }
        else
        {
            UnityEngine.Debug.LogError("技能TCItemEffect10010在选取目标时出错");
        }
        return false;
    }

    protected virtual void Invalid()
    {
    }
}
