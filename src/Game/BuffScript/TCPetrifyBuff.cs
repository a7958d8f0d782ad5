/*
 * While active, makes every attack check on the buffed actor fail. Initialize hooks CheckCanAttack
 * into checkCanAttack, which forces the result to false, and _onInvalid unhooks it.
 */
using UnityEngine;

namespace Game.BuffScript
{
    #region "种族控制2"物理Buff
    //种族控制2：种族控制2生效后，攻击检查始终不通过。
    public class TCPetrifyBuff : TCBuffScript
    {        

        public TCPetrifyBuff(TCBuffInstance buff)
            : base(buff)
        {

        }

        public override void Initialize()
        {
            base.Initialize();
            actor.checkCanAttack += CheckCanAttack;
        }

        private void CheckCanAttack(TCCombat target, bool triggerByPlayer, ref bool bResult)
        {
            // Overwrites the result regardless of the target or of what earlier handlers set.
            bResult = false;
        }

        public override string ParseDescripe()
        {
            // The description shows the remaining round count.
            return ParseDescripe(new string[] { leftRound.ToString() });
        }

        protected override void _onInvalid()
        {
            base._onInvalid();
            actor.checkCanAttack -= CheckCanAttack;

        }
    }
    #endregion
}
