/*
 * Plain data record pairing an effect id with its sprite count.
 */
using UnityEngine;

using Game;

public class TCEffectConfig
{
    public int id;
    public int spriteCount;
}
