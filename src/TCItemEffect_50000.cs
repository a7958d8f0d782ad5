/*
 * Gives a fixed buff to a living monster target and reports success only when that happens; a
 * null, non-monster or dead target returns false with no effect and no log.
 */
using UnityEngine;

/// <summary>
/// 能力石, 永久BUFF
/// </summary>
public class TCItemEffect_50000 : TCItemEffect
{
    public TCItemEffect_50000(TCItemInstance item) : base(item)
    {
    }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCMonster targetMonster = targetPicker.target as TCMonster;
            // A monster that is no longer alive is rejected before any buff is created.
            if (targetMonster != null && targetMonster.alive == true)
            {
                TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(5000);
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(targetMonster, buff);
                
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }
}
