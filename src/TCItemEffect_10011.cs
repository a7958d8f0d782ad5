/// <summary>
/// 技能：健康之火
/// </summary>
public class TCItemEffect_10011 : TCItemEffect
{
    public TCItemEffect_10011(TCItemInstance item) : base(item) { }

    protected override bool doOperate()
    {
        if (targetPicker.target != null)
        {
            TCMonster targetMonster = targetPicker.target as TCMonster;
            if (targetMonster != null)
            {
                TCMonsterConfig monsterConfig = targetMonster.monsterConfig;
                // The stats are read from the monster's config rather than from its combat state.
                float pHp = monsterConfig.hp;
                float pAtk = monsterConfig.atk;
                float pDef = monsterConfig.def;
                float pRegn = monsterConfig.regen;

                TCCombatProperty combatProperty = new TCCombatProperty();
                // Each stat gains 20 percent of its config value, truncated by the int cast: hp
                // 123 gives 24.6, so hpMax rises by 24, and any stat below 5 gains nothing.
                combatProperty.hpMax += (int)(pHp * 0.2f);
                combatProperty.atk += (int)(pAtk * 0.2f);
                combatProperty.def += (int)(pDef * 0.2f);
                combatProperty.regen += (int)(pRegn * 0.2f);

                targetMonster.combat.AddExternProperties(combatProperty);

                return true;
            }
        }
        else
        {
            UnityEngine.Debug.LogError("技能TCItemEffect10001在选取目标时出错");
        }
        return false;
    }
}
