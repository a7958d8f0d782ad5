/*
 * When the level starts, gives the player a buff instance created from id 1243 through the buff
 * queue, then runs the base init hook.
 */
using UnityEngine;

public class TCLevelModel_Level_3 : TCLevelModel
{
    public TCLevelModel_Level_3(TCLevel level) : base(level)
    {

    }

    public override void OnLevelInit()
    {
        TCBuffInstance curseBuff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(1243);
        Singleton<TCBuffQueue>.Instance.AddPlayerBuff(curseBuff, Singleton<TCPlayerManager>.Instance.player);

        base.OnLevelInit();
    }
}
