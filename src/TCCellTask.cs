using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cell for a task actor; each accepted click throws the task's gold and exp out of the cell.
/// </summary>
public class TCCellTask : TCCell
{
    protected override void Initialze()
    {
        m_Type = CellType.Task;
        base.Initialze();
    }

    public void OnTriggerTask(int gold, int exp)
    {
        Singleton<TCPlayerManager>.Instance.player.combat.ThrowGold(gold, this);
        Singleton<TCPlayerManager>.Instance.player.combat.ThrowExp(exp, this);
    }
}
