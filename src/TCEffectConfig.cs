using UnityEngine;

using Game;
using Game.GameLevel;

/// <summary>
/// Plain data holder; nothing here checks that spriteCount is positive.
/// </summary>
public class TCEffectConfig
{
    public int id;
    public int spriteCount;
}
