/*
 * Sets the holder's stopRegenStatus flag in Initialize and clears it on invalidation. The base
 * trigger runs first but only plays effects, since apply does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Game.BuffScript
{
    /// <summary>
    /// 猜拳 Buff：生效期间停止体力回复，失效后恢复
    /// </summary>
    public class TCFingerGuessingGameBuff : TCBuffScript
    {
        public TCFingerGuessingGameBuff(TCBuffInstance buff) : base(buff)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            actor.stopRegenStatus = true;
        }

        protected override void _onOperateBuff()
        {
        }


        protected override void _onInvalid()
        {
            // Invalidation only clears the flag, whatever it held before Initialize.
            actor.stopRegenStatus = false;
        }
    }

}
