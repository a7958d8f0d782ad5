/*
 * Does nothing on apply or invalidation, so triggering it only plays the configured effect and
 * sound through the base class.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.BuffScript
{
    /// <summary>
    /// 空白 BUFF 效果
    /// </summary>
	public class TCEmptyBuff:TCBuffScript
	{
		public TCEmptyBuff(TCBuffInstance buff):base(buff)
		{

		}

        protected override void _onOperateBuff()
        {

        }

        protected override void _onInvalid()
        {
            
        }
	}
}
