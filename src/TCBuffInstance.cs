/*
 * Runtime buff that pairs a config with the script the buff manager creates for it, and forwards
 * its lifecycle to that script. The constructor throws when no script is created for the config.
 * Initialize binds the combatant, InvaildBuff marks the buff invalid, NextRound advances rounds,
 * and DestoryBuff tears the script down only after invalidation.
 */
using System;
using UnityEngine;
using Game.BuffScript;
public class TCBuffInstance
{
    protected TCBuffScript m_BuffScript;

    public int leftRound
    {
        get
        {
            return m_BuffScript.leftRound;
        }
    }

    public TCBuffScript buffScript
    {
        get
        {
            return m_BuffScript;
        }
    }

    protected TCBuffConfig m_Config;
    public TCBuffConfig config
    {
        get
        {
            return m_Config;
        }
    }

    protected TCCombat m_Actor;
    public TCCombat actor
    {
        get
        {
            return m_Actor;
        }
    }

    protected bool m_Invalid;
    public bool invalid
    {
        get
        {
            return m_Invalid;
        }
    }

    public TCBuffInstance(TCBuffConfig config)
    {
        m_Config = config;
        m_BuffScript = Singleton<TCBuffManager>.Instance.CreateBuffScript(this);
        if (m_BuffScript == null)
        {
            throw new Exception("找不到Buff脚本：" + config.script);
        }
    }

    public void Initialize(TCCombat actor)
    {
        // The actor is stored, and the invalid flag cleared, before the script's Initialize runs.
        m_Actor = actor;
        m_Invalid = false;
        m_BuffScript.Initialize();
    }


    /// <summary>
    /// 效果无效
    /// 
    /// 不会马上删除
    /// </summary>
    public void InvaildBuff()
    {
        m_Invalid = true;
        m_BuffScript.InvaildBuff();
    }

    /// <summary>
    /// 推进回合
    /// 
    /// 剩余回合为0将会无效
    /// </summary>
    public bool NextRound()
    {
        return m_BuffScript.NextRound();
    }

    public void DestoryBuff()
    {
        // On a buff that is still valid this does nothing, so InvaildBuff has to come first.
        if (m_Invalid)
        {
            m_BuffScript.Destory();
        }
    }
}
