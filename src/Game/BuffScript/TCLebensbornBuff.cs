/*
 * Heals the buffed actor each time it attacks, by a fixed amount, or by a percentage of its max HP
 * when the parameter ends in '%'. Initialize registers for Attack actions only when the configured
 * value is nonzero. Each attack by a live actor calls TriggerBuff, and _onOperateBuff adds the
 * heal through SetHp. _onDestroy removes the listener.
 */
using UnityEngine;


namespace Game.BuffScript
{
    #region "生命源"Buff
    //生命源】每次攻击时回复血量（配置为百分比时按最大血量计算）
    public class TCLebensbornBuff : TCBuffScript, TCCombat.ICombatAction
    {
        private bool bPercent;
        protected int m_Value;
        protected float m_ExternValue;

        public TCLebensbornBuff(TCBuffInstance buff)
            : base(buff)
        {
            // A parameter of "20" means 20 HP per attack; "20%" strips the sign and sets the
            // percent flag. int.Parse throws on non-integer text such as "2.5".
            if (config.param.IndexOf('%') < 0)
            {
                bPercent = false;
                m_Value = int.Parse(config.param);
            }
            else
            {
                string param = config.param.Replace("%", string.Empty);
                m_Value = int.Parse(param);
                bPercent = true;
            }
        }

        public override void Initialize()
        {
            // With a zero value no listener is added, so the buff never heals.
            if (m_Value != 0)
            {
                actor.RegisterActionListener(TCCombat.CombatAction.Attack, this);
            }
        }

        public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
        {
            if (action == TCCombat.CombatAction.Attack)
            {
                if (actor.alive)
                {
                    TriggerBuff();
                }
            }            
        }

        protected override void _onOperateBuff()
        {
            if (bPercent)
            {
                // Percent case: max HP 250 at 20% gives 50. Mathf.RoundToInt rounds to a whole HP
                // value, so 10% of 123 = 12.3 becomes 12.
                m_ExternValue = actor.properties.hpMax * m_Value * 0.01f;
                m_ExternValue = Mathf.RoundToInt(m_ExternValue);
            }
            else
            {
                m_ExternValue = m_Value;
            }            
            actor.SetHp(actor.hp + m_ExternValue, false);            

            // The heal amount is cleared after use, so it does not carry over to the next attack.
            m_ExternValue = 0;

        }

        protected override void _onInvalid()
        {
            
        }

        protected override void _onDestroy()
        {
            actor.UnregisterActionListener(this);
            base._onDestroy();
        }
    }
    #endregion
}
