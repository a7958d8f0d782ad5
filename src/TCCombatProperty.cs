/*
 * Holds one set of five integer combat stats. Two + operators combine these sets: one adds another
 * set field by field, and one adds a player's attribute points. Both build a new object and leave
 * their operands unchanged.
 */
using UnityEngine;

public class TCCombatProperty
{
    public enum PropertyType
    {
        /// 生命
        Hp,
        /// 行动力
        Sta,
        /// 攻击力
        Atk,
        /// 防御力
        Def,
        /// 回复力
        Reg
    }
    /// <summary>
    /// Maps a stat to its display name and returns an empty string for a value outside the enum.
    /// </summary>
    public static string GetProperTypeName(PropertyType type)
    {
        switch (type)
        {
            case PropertyType.Hp:
                return "生命";
            case PropertyType.Sta:
                return "行动力";
            case PropertyType.Atk:
                return "攻击力";
            case PropertyType.Def:
                return "防御力";
            case PropertyType.Reg:
                return "恢复力";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 生命
    /// </summary>
    public int hpMax;

    /// <summary>
    /// 行动力
    /// </summary>
    public int staMax;

    /// <summary>
    /// 攻击力
    /// </summary>
    public int atk;

    /// <summary>
    /// 防御力
    /// </summary>
    public int def;

    /// <summary>
    /// 回复力
    /// </summary>
    public int regen;

    /// <summary>
    /// Adds field by field into a new object, which lets TCCombatPlayer chain base, buff, equipment
    /// and extern totals; a null operand throws NullReferenceException.
    /// </summary>
    public static TCCombatProperty operator +(TCCombatProperty l, TCCombatProperty r)
    {
        return new TCCombatProperty
        {
            hpMax = l.hpMax + r.hpMax,
            staMax = l.staMax + r.staMax,
            atk = l.atk + r.atk,
            def = l.def + r.def,
            regen = l.regen + r.regen
        };
    }

    /// <summary>
    /// Attribute points add 1 atk, 1 def and 1 regen per point, and each regen point also adds 1.5
    /// hpMax. Mathf.RoundToInt sends halves to the even integer, so hpMax 100 with 3 regen points
    /// gives 104.5 and rounds to 104.
    /// </summary>
    public static TCCombatProperty operator +(TCCombatProperty l, TCCombatPlayer.AttributePointStruct attrPoint)
    {
        return new TCCombatProperty
        {
            hpMax = Mathf.RoundToInt(l.hpMax + attrPoint.regenPoint * 1.5f),
            staMax = l.staMax,
            atk = l.atk + attrPoint.atkPoint,
            def = l.def + attrPoint.defPoint,
            regen = l.regen + attrPoint.regenPoint
        };
    }
}
