/*
 * Base for per-monster behaviour: subclasses set up in Initialize, clean up in OnMonsterDie and
 * act in _onExcute.
 */
#define ENABLE_LOG
using UnityEngine;
using Game.UI;

public abstract class TCMonsterAI
{
    protected string m_param;
    protected TCMonster m_Monster;
    protected bool m_Active;

    public TCMonsterAI(TCMonster monster, string param)
    {
        m_param = param;
        m_Monster = monster;
        m_Active = false;
    }

    public abstract void Initialize();
    public abstract void OnMonsterDie();
    public TCMonster monster
    {
        get
        {
            return m_Monster;
        }
    }
    public bool active
    {
        get
        {
            return m_Active;
        }
    }
    public virtual void SetActive(bool b)
    {
        m_Active = b;
    }
    public virtual void OnMonsterInvalid()
    {

    }
    /// <summary>
    /// m_Active starts false, so _onExcute runs only after SetActive(true), and then only while the
    /// monster is alive and unlocked.
    /// </summary>
    public void Excute()
    {
        if (active == true
            && monster.alive == true
            && monster.status == TCActor.ActorStatus.Unlock)
        {
            _onExcute();
        }
    }
    protected abstract void _onExcute();
}
