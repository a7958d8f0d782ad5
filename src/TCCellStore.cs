using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cell for a store actor.
/// </summary>
public class TCCellStore : TCCell
{
    public TCStore store
    {
        get
        {
            return actor != null ? actor as TCStore : null;
        }
    }

    protected override void Initialze()
    {
        m_Type = CellType.Store;
        base.Initialze();
    }
}
