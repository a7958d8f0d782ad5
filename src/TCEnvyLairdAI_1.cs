/*
 * Runs a boss behaviour that counts combat rounds, and at round 8 picks a random filled equipment
 * slot and has the monster speak a line tied to that slot. At round 15 it checks whether that slot
 * is still filled. Each time it is, m_Level rises and the matching buff is applied, for up to
 * three levels. Round notifications arrive through OnCombatAction once Initialize registers the
 * listener. _onExcute resets all progress when the monster is back at full health, but only after
 * at least one round has passed since the last reset, which m_NeedReset tracks.
 */
using System;
using System.Collections.Generic;

public class TCEnvyLairdAI_1 : TCMonsterAI, TCCombat.ICombatAction
{
    /// <summary>
    /// Starts true so that the ResetStatus call in Initialize actually runs and fills m_TalkDict.
    /// </summary>
    private bool m_NeedReset = true;
    private int m_Round;
    private bool m_WaitForPlayerDropEquip;
    private TCItemQueue.ItemPosition m_RequipEquipPos;
    /// <summary>
    /// Maps each of the four slots to the talk id spoken when that slot is picked, and is rebuilt
    /// on every reset.
    /// </summary>
    private Dictionary<TCItemQueue.ItemPosition, int> m_TalkDict = new Dictionary<TCItemQueue.ItemPosition, int>();
    private List<TCItemQueue.ItemPosition> m_EquipPosList = new List<TCItemQueue.ItemPosition>();
    /// <summary>
    /// Counts how many times the picked slot was still filled at round 15; at 3, rounds are ignored
    /// entirely.
    /// </summary>
    private int m_Level;

    public TCEnvyLairdAI_1(TCMonster monster, string param)
        : base(monster, param)
    { }

    public override void Initialize()
    {
        this.ResetStatus();
        this.monster.combat.RegisterActionListener(TCCombat.CombatAction.Round, this);
    }

    public override void OnMonsterDie()
    {
        this.monster.combat.UnregisterActionListener(this);
    }

    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        // Every counted round marks the state dirty, so the next full-health check in _onExcute
        // will reset it.
        if (action == TCCombat.CombatAction.Round && this.m_Level < 3)
        {
            this.m_NeedReset = true;
            this.m_Round++;
            // Rounds 1 to 7 only count. At round 8 a slot is picked, or, when no slot is filled,
            // the counter returns to 0 and the cycle waits for another round 8.
            if (!this.m_WaitForPlayerDropEquip && this.m_Round == 8)
            {
                if (this.RandomEquip())
                {
                    this.monster.OnTalk(this.m_TalkDict[this.m_RequipEquipPos], true, 8f);
                    this.m_WaitForPlayerDropEquip = true;
                }
                else
                    this.m_Round = 0;
            }
            else
            {
                // While waiting, rounds 9 to 14 do nothing; round 15 settles the wait.
                if (this.m_Round != 15 || !this.m_WaitForPlayerDropEquip)
                    return;
                if (this.m_RequipEquipPos != TCItemQueue.ItemPosition.All)
                {
                    // If the slot is still filled, the monster says 3004, gains a level and steps
                    // its buff up; otherwise it says 3005 and the level stays.
                    if (Singleton<TCItemQueue>.Instance.IsExists(this.m_RequipEquipPos))
                    {
                        this.monster.OnTalk(3004, true, 8f);
                        ++this.m_Level;
                        this.SetBuff();
                    }
                    else
                        this.monster.OnTalk(3005, true, 8f);
                }
                // Both outcomes restart the cycle, so the next pick happens at round 8 again.
                this.m_WaitForPlayerDropEquip = false;
                this.m_Round = 0;
            }
        }
    }

    protected override void _onExcute()
    {
        // Below full health nothing happens. At full health ResetStatus still returns early unless
        // a round has passed, so standing at full health does not keep clearing buffs.
        if (this.monster.combat.hp != this.monster.combat.hpMax)
            return;
        this.ResetStatus();
    }

    private void ResetStatus()
    {
        if (!this.m_NeedReset)
            return;
        this.ClearBuff();
        this.m_Level = 0;
        this.m_Round = 0;
        this.m_WaitForPlayerDropEquip = false;
        this.m_RequipEquipPos = TCItemQueue.ItemPosition.All;
        this.m_EquipPosList.Clear();
        // The dictionary is cleared before the adds because Dictionary.Add throws on a key that is
        // already present.
        this.m_TalkDict.Clear();
        this.m_TalkDict.Add(TCItemQueue.ItemPosition.Weapon, 3000);
        this.m_TalkDict.Add(TCItemQueue.ItemPosition.Armor, 3001);
        this.m_TalkDict.Add(TCItemQueue.ItemPosition.Jewelry, 3002);
        this.m_TalkDict.Add(TCItemQueue.ItemPosition.Shoe, 3003);
        this.m_NeedReset = false;
    }

    /// <summary>
    /// Collects the filled slots in a fixed order: weapon, armor, jewelry, shoe. It returns false
    /// and stores All when none are filled; otherwise it stores one of them.
    /// </summary>
    private bool RandomEquip()
    {
        this.m_EquipPosList.Clear();
        if (Singleton<TCItemQueue>.Instance.IsExists(TCItemQueue.ItemPosition.Weapon))
            this.m_EquipPosList.Add(TCItemQueue.ItemPosition.Weapon);
        if (Singleton<TCItemQueue>.Instance.IsExists(TCItemQueue.ItemPosition.Armor))
            this.m_EquipPosList.Add(TCItemQueue.ItemPosition.Armor);
        if (Singleton<TCItemQueue>.Instance.IsExists(TCItemQueue.ItemPosition.Jewelry))
            this.m_EquipPosList.Add(TCItemQueue.ItemPosition.Jewelry);
        if (Singleton<TCItemQueue>.Instance.IsExists(TCItemQueue.ItemPosition.Shoe))
            this.m_EquipPosList.Add(TCItemQueue.ItemPosition.Shoe);
        if (this.m_EquipPosList.Count == 0)
        {
            this.m_RequipEquipPos = TCItemQueue.ItemPosition.All;
            return false;
        }
        // The comparer returns -1 or 0 at random (the upper bound of Next is exclusive), which
        // shuffles the order; the entry at index 0 afterwards is the picked slot.
        this.m_EquipPosList.Sort((Comparison<TCItemQueue.ItemPosition>)((a, b) => new System.Random().Next(-1, 1)));
        this.m_RequipEquipPos = this.m_EquipPosList[0];
        this.m_EquipPosList.Remove(this.m_RequipEquipPos);
        return true;
    }

    private void ClearBuff()
    {
        // All three level buffs are removed, so at most one level buff is left after SetBuff.
        Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(this.monster, 1211, true);
        Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(this.monster, 1212, true);
        Singleton<TCBuffQueue>.Instance.RemoveMonsterBuff(this.monster, 1213, true);
    }

    private void SetBuff()
    {
        this.ClearBuff();
        // Level 1 adds buff 1211, level 2 adds 1212 and level 3 adds 1213. Example: m_Level 2
        // clears 1211 to 1213, then adds 1212. Any other level leaves the monster with no level
        // buff.
        if (this.m_Level == 1)
            Singleton<TCBuffQueue>.Instance.AddMonsterBuff(this.monster, Singleton<TCBuffManager>.Instance.CreateBuffInstance(1211));
        else if (this.m_Level == 2)
            Singleton<TCBuffQueue>.Instance.AddMonsterBuff(this.monster, Singleton<TCBuffManager>.Instance.CreateBuffInstance(1212));
        else
        {
            if (this.m_Level != 3)
                return;
            Singleton<TCBuffQueue>.Instance.AddMonsterBuff(this.monster, Singleton<TCBuffManager>.Instance.CreateBuffInstance(1213));
        }
    }
}
