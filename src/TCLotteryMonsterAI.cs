/*
 * Gives a monster the player's level and spreads five stat points per level at random over HP,
 * attack, defence and regeneration, each HP point being worth 5 max HP.
 */
#define ENABLE_LOG
using UnityEngine;
using Game.UI;

public class TCLotteryMonsterAI : TCMonsterAI
{
    private int[] m_AttrPointList = new int[4];

    public TCLotteryMonsterAI(TCMonster monster, string param)
        : base(monster, param)
    {
      
    }

    public override void Initialize()
    {
		for(int i = 0; i < 4; ++i)
		{
			m_AttrPointList[i] = 0;
		}

		int point = Singleton<TCPlayerManager>.Instance.player.combat.level * 5;

        monster.combat.SetLevel(Singleton<TCPlayerManager>.Instance.player.combat.level);

		// Example: at player level 4 there are 20 points; if 6 land on HP, max HP grows by 30
		// while the other 14 are shared by atk, def and regen.
		for(; point > 0; -- point)
		{
			int index = Random.Range (0, 4);
			m_AttrPointList[index] ++;
		}

        TCCombatProperty property = new TCCombatProperty();
        property.hpMax = m_AttrPointList[0] * 5;
        property.atk = m_AttrPointList[1];
        property.def = m_AttrPointList[2];
        property.regen =m_AttrPointList[3];

        monster.combat.AddExternProperties(property);

	}

    public override void OnMonsterDie()
    {

	}

    protected override void _onExcute()
    {
     
    }
}
