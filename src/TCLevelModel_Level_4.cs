/*
 * When the level starts, gives the player a buff instance created from id 1451 through the buff
 * queue, then runs the base init hook.
 */
using UnityEngine;

public class TCLevelModel_Level_4 : TCLevelModel
{
    public TCLevelModel_Level_4(TCLevel level) : base(level)
    {

    }

    public override void OnLevelInit()
    {
        TCBuffInstance curseBuff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1451);
        Singleton<TCBuffQueue>.Instance.AddPlayerBuff(curseBuff, Singleton<TCPlayerManager>.Instance.player);

        base.OnLevelInit();
    }
}
