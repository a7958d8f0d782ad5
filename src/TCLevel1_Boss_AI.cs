/*
 * Alternates a boss between buffs 1 and 2 every seven rounds and destroys three linked actors when
 * it dies. Each round event divides the boss's round number by 7, and when that block number
 * changes, an even block swaps buff 2 for buff 1 and an odd block swaps buff 1 for buff 2.
 */
using UnityEngine;

public class TCLevel1_Boss_AI : TCMonsterAI,TCCombat.ICombatAction
{
    /// <summary>
    /// Block number at the last buff switch; starting at -1 makes the first round event switch.
    /// </summary>
    protected int m_RoundCount=-1;
    
    private TCActor m_Actor_35;
    private TCActor m_Actor_36;
    private TCActor m_Actor_37;

    public TCLevel1_Boss_AI(TCMonster monster,string param):base(monster,param)
	{
		
	}
	
	public override void Initialize ()
	{
        // Looked up by config id here and destroyed in OnMonsterDie.
        m_Actor_35 = TCActorManager.Instance.GetActorByConfigId(1000035);
        m_Actor_36 = TCActorManager.Instance.GetActorByConfigId(1000036);
        m_Actor_37 = TCActorManager.Instance.GetActorByConfigId(1000037);
        monster.combat.RegisterActionListener(TCCombat.CombatAction.Round, this);
    }
	
	public override void OnMonsterDie ()
	{
        TCActorManager.Instance.DestroyActor(m_Actor_35);
        TCActorManager.Instance.DestroyActor(m_Actor_36);
        TCActorManager.Instance.DestroyActor(m_Actor_37);
        monster.combat.UnregisterActionListener(this);
    }

    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        if (action == TCCombat.CombatAction.Round)
        {
            // Integer division groups rounds in sevens: rounds 0 to 6 give block 0 (buff 1), 7 to
            // 13 give block 1 (buff 2), and 14 to 20 give block 2 (buff 1).
            if (m_RoundCount != monster.combat.round / 7)
            {
                m_RoundCount = monster.combat.round / 7;
                if (m_RoundCount % 2 == 0)
                {
                    TCBuffInstance buff2 = TCBuffQueue.Instance.GetMonsterBuff(monster, 2);
                    if (buff2 != null)
                    {
                        // The other buff is removed first, so only one of the two is applied at a
                        // time.
                        TCBuffQueue.Instance.RemoveMonsterBuff(monster, buff2, true);
                    }
                    TCBuffInstance buff = TCBuffManager.Instance.CreateBuffInstance(1);
                    TCBuffQueue.Instance.AddMonsterBuff(monster, buff);
                }
                else
                {
                    TCBuffInstance buff = TCBuffQueue.Instance.GetMonsterBuff(monster, 1);
                    if (buff != null)
                    {
                        TCBuffQueue.Instance.RemoveMonsterBuff(monster, buff, true);
                    }
                    TCBuffInstance buff2 = TCBuffManager.Instance.CreateBuffInstance(2);
                    TCBuffQueue.Instance.AddMonsterBuff(monster, buff2);
                }
            }
        }
  
    }
    protected override void _onExcute ()
	{
	}
}
