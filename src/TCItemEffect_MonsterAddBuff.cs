/*
 * Hurts a monster target and gives it a buff, with the damage, attack type and buff id read once
 * from the item's effectParam as three '|'-separated integers.
 */
using System;

/// <summary>
/// 对怪物发动攻击，并附加Buff的效果
/// </summary>
public class TCItemEffect_MonsterAddBuff : TCItemEffect
{
    protected int m_HurtValue;
    protected TCCommon.AttackType m_HurtType;
    protected int m_BuffId;

    public TCItemEffect_MonsterAddBuff(TCItemInstance item)
        : base(item) 
    {
        string[] strValue = item.config.effectParam.Split('|');
        // With fewer than three parts all three fields stay 0; a part that fails to parse becomes
        // 0 on its own, so "30|x|500" gives damage 30, type 0 and buff 500.
        if (strValue.Length >= 3)
        {
            if (!int.TryParse(strValue[0], out m_HurtValue))
                m_HurtValue = 0;
            int _hurtType = 0;
            if (!int.TryParse(strValue[1], out _hurtType))
                _hurtType = 0;
            m_HurtType = (TCCommon.AttackType)_hurtType;
            if (!int.TryParse(strValue[2], out m_BuffId))
                m_BuffId = 0;
        }
    }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCMonster targetMonster = targetPicker.target as TCMonster;
            if (targetMonster != null)
            {
                // Damage of 0 or less skips Hurt, but the buff is still created and added.
                if (m_HurtValue > 0)
                {
                    targetMonster.combat.Hurt(m_HurtValue, m_HurtType, null, item, null);
                }
                TCBuffInstance buff = Singleton<TCBuffManager>.Instance.CreateBuffInstance(m_BuffId);
                Singleton<TCBuffQueue>.Instance.AddMonsterBuff(targetMonster, buff);
                return true;
            }
            return false;
        }
        else
        {
            UnityEngine.Debug.LogError("TCItemEffect_MonsterAddBuff在选取目标时出错");
            return false;
        }
    }
}
