/*
 * Builds an unlock condition that waits on other actors, looked up by config id from the parameter
 * string, to become unlocked. The constructor parses ids joined by '&' (all required) or '|' (any
 * one suffices) and listens for Unlock on each actor it finds. It throws if the condition is
 * unusable or already decided, and Create turns that into null. Each later Unlock notification
 * stores the actor and runs Check, whose onCheck drops satisfied targets and reports success.
 */
using System;
using System.Collections.Generic; 
using UnityEngine; 
 
public class TCActorUnlockConditionActorUnlock : TCActorUnlockCondition, TCActor.IActorAction
{ 
    /// <summary>
    /// Records how the ids were joined; '&amp;' wins when both separators appear.
    /// </summary>
    protected RelationType type;
    /// <summary>
    /// The actor from the latest Unlock notification, compared against the targets in onCheck.
    /// </summary>
    protected TCActor m_UnlockTarget;
    /// <summary>
    /// Targets still being waited on; entries are removed as they unlock or when Clear runs.
    /// </summary>
    protected List<TCActor> m_actorList = new List<TCActor>();

    protected enum RelationType
    {
        Single = 0,
        And,
        Or
    }

    public TCActorUnlockConditionActorUnlock(TCActor actor, string param, TCActorUnlockCondition.UnlockAction action)
        :base(actor, param, action)
    {
        string[] actorIdList = null;
        // A string with no separator becomes a one-element array via Split, so a single id goes
        // through the same loop.
        if (param.IndexOf('&') >= 0)
        {
            actorIdList = param.Split('&');
            type = RelationType.And;
        }
        else if (param.IndexOf('|') >= 0)
        {
            type = RelationType.Or;
            actorIdList = param.Split('|');
        }
        else
        {
            actorIdList = param.Split('&');
            type = RelationType.Single;
        }

        foreach (string actorId in actorIdList)
        {
            int id = 0;
            // Ids that fail to parse, and ids with no matching actor, are silently skipped.
            if (int.TryParse(actorId, out id))
            {
                TCActor targetActor = Singleton<TCActorManager>.Instance.GetActorByConfigId(id);
                if(targetActor!=null)
                {
                    m_actorList.Add(targetActor);
                    targetActor.RegisterActionListener(TCActor.ActionType.Unlock, this);
                }
            }
        }

        // res ends false when the condition cannot wait on anything or is already met, which
        // aborts construction.
        bool res = true;

        if(type == RelationType.Single)
        {
            if (m_actorList.Count == 0)
            {
                res = false;
            }
            else if(CheckActorStatus(m_actorList[0]))
            {
                res = false;
            }
        }
        else if (type == RelationType.And)
        {
            if (m_actorList.Count == 0)
            {
                res = false;
            }
            else
            {
                res = false;
                // Iterates backwards so RemoveAt does not shift unvisited entries; satisfied
                // targets are dropped, and res turns true only if at least one target is still
                // pending.
                for (int i = m_actorList.Count - 1; i >= 0; --i)
                {
                    TCActor actorTarget = m_actorList[i];
                    if (!CheckActorStatus(actorTarget))
                    {
                        res = true;
                    }
                    else
                    {
                        actorTarget.UnregisterActionListener(this);
                        m_actorList.RemoveAt(i);
                    }
                }
            }
        }
        else if (type == RelationType.Or)
        {
            // For Or, any target that is already satisfied means the condition holds now, so
            // construction is rejected.
            foreach (TCActor actorTarget in m_actorList)
            {
                if (CheckActorStatus(actorTarget))
                {
                    res = false;
                    break;
                }
            }
        }

        if (!res)
        {
            // Unregisters before throwing so the rejected object is not left listening on any
            // actor.
            Clear();
            throw new Exception();
        }
    }

    public static TCActorUnlockConditionActorUnlock Create(TCActor actor, string param, TCActorUnlockCondition.UnlockAction action)
    {
        try
        {
            return new TCActorUnlockConditionActorUnlock(actor, param, action);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Unlock, Finish and Invalid all count as already satisfied.
    /// </summary>
    protected static bool CheckActorStatus(TCActor actor)
    {
        if (actor.status == TCActor.ActorStatus.Unlock ||
            actor.status == TCActor.ActorStatus.Finish ||
            actor.status == TCActor.ActorStatus.Invalid)
        {
            return true;
        }
        return false;
    }

    ~TCActorUnlockConditionActorUnlock()
    {
    }

    public void OnActorAction(TCActor cell, TCActor.ActionType actionType)
    {
        if (actionType == TCActor.ActionType.Unlock)
        {
            m_UnlockTarget = cell;
            Check();
        }
    }

    protected void Clear()
    {
        foreach(TCActor actor in m_actorList)
        {
            actor.UnregisterActionListener(this);
        }
        m_actorList.Clear();
    }
    
    /// <summary>
    /// Succeeds only when the stored actor is a watched target; for And each unlock removes one
    /// target, e.g. with '3&amp;5' unlocking 3 returns false and unlocking 5 empties the list and
    /// returns true.
    /// </summary>
    protected override bool onCheck()
    {
        bool res = false;

        if (actor != null)
        {
            for (int i = 0; i < m_actorList.Count; ++i)
            {
                if (m_UnlockTarget == m_actorList[i])
                {
                    if(type == RelationType.Or || type == RelationType.Single)
                    {
                        res = true;
                        Clear();
                        break;
                    }
                    else
                    {
                        m_UnlockTarget.UnregisterActionListener(this);
                        m_actorList.Remove(m_UnlockTarget);
                        if (m_actorList.Count == 0)
                        {
                            res = true;
                        }
                        break;
                    }
                }
            }
        }
        return res;
    }
}
