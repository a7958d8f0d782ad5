/*
 * Base level hook class: it holds the owning level and offers empty virtual callbacks for init,
 * complete, fail, player death and rebirth, and monster death, for subclasses to override.
 */
using UnityEngine;

public class TCLevelModel  
{
    protected TCLevel m_Level;

    public TCLevelModel(TCLevel level)
    {
        m_Level = level;
    }

    public virtual void OnLevelInit()
    {
    }

    public virtual void OnLevelComplete()
    {
    }

    public virtual void OnLevelFailed()
    {
    }
    
    public virtual void OnPlayerDie(TCMonster monster)
    {
    }

    public virtual void OnPlayerReborn()
    {
    
    }

    public virtual void OnMonsterDie(TCMonster monster)
    {
    }
}
