/*
 * Heals the holder once when triggered; the param is either a flat hp amount or a percentage of
 * current hp, and Initialize triggers the buff right away. A param of "20%" at 200 hp adds 40 for
 * a total of 240, while "50" adds 50.
 */
using Game.BuffScript;

/****************** 五仙瓶buff脚本 ******************
 * A：玩家
 * B：狐仙1：20％
 *    鼠仙2：40%
 *    黄仙3：60%
 *    灰仙4：80%
 *    0：原值
 * I：
 * 
 * A----15-------------------
 * B----
 * B----
 */

namespace Game.BuffScript
{
    /// <summary>
    /// buff
    /// </summary>
    public class TCHpBuff : TCBuffScript
    {
        protected bool isPercent;
        protected int m_Value;
        protected int m_ExternValue;

        public TCHpBuff(TCBuffInstance buff)
            : base(buff)
        {
            // A '%' anywhere in the param marks a percentage; the number must be an integer either
            // way.
            if (config.param.IndexOf('%') < 0)
            {
                isPercent = false;
                m_Value = int.Parse(config.param);
            }
            else
            {
                string value = config.param.Replace("%", string.Empty);
                m_Value = int.Parse(value);
                isPercent = true;
            }
        }

        protected float m_precentValue
        {
            get
            {
                return (float)m_Value * 0.01f;
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            TriggerBuff();
        }
        protected override void _onOperateBuff()
        {
            Reset();
            if (isPercent)
            {
                // The percentage is of current hp, not max hp, and the cast truncates toward zero.
                m_ExternValue = (int)(actor.hp * m_precentValue);
            }
            else
            {
                m_ExternValue = m_Value;
            }
            float hp = actor.hp + m_ExternValue;
            actor.SetHp(hp);
        }

        private void Reset()
        {
            // Only clears the recorded amount; hp already healed is not taken back.
            m_ExternValue = 0;
        }
        protected override void _onInvalid()
        {
            Reset();
        }
    }
}
