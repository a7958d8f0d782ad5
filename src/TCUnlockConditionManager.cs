/*
 * Builds unlock conditions for actors from config strings. Each of the four Create methods takes
 * an actor and reads one condition field from its config. When that field is non-empty, it passes
 * the field to CreateCondition together with a callback bound to one of that actor's own methods,
 * which the condition receives as its UnlockAction. CreateCondition splits the string into a type
 * name and a parameter and constructs the matching condition class. A null actor, an empty field
 * or an unknown type name gives null, so callers must treat null as no condition.
 */
using UnityEngine;
using System;
using Game.UI;

public class TCUnlockConditionManager : Singleton<TCUnlockConditionManager>
{
    #region constructors
    /// <summary>
    /// Construction and Initialize do no work, and the manager keeps no state of its own.
    /// </summary>
    public TCUnlockConditionManager()
    {
        _initialize();
    }
    #endregion

    #region public interface
    public void Initialize()
    {
    }
    #region 初始化
    private void _initialize()
    {

    }
    #endregion

    #region 创建ActorActive

    /// <summary>
    /// Uses the pillar's activeCondition field and binds the condition to its ActivePillar method.
    /// The easter-egg variant below uses awardCondition with TriggerEasterEgg instead.
    /// </summary>
    public TCActorUnlockCondition CreatePillarActiveCondtion(TCPillar pillar)
    {
        if (pillar != null)
        {
            TCActorUnlockCondition condition = null;
            if (pillar.pillarConfig.activeCondition == string.Empty)
            {
                condition = null;
            }
            else
            {
                condition = CreateCondition(pillar, pillar.pillarConfig.activeCondition, new TCActorUnlockCondition.UnlockAction(pillar.ActivePillar));
            }
            if (condition != null)
            {
                return condition;
            }
        }
        return null;
    }

    public TCActorUnlockCondition CreateActorAwardCondition(TCEasterEgg egg)
    {
        if (egg != null)
        {
            TCActorUnlockCondition condition = null;
            if (egg.easterEggConfig.awardCondition == string.Empty)
            {
                condition = null;
            }
            else
            {
                condition = CreateCondition(egg, egg.easterEggConfig.awardCondition, new TCActorUnlockCondition.UnlockAction(egg.TriggerEasterEgg));
            }
            if (condition != null)
            {
                return condition;
            }
        }
        return null;
    }

    #endregion

    #region 创建UnknownUnlock

    /// <summary>
    /// Uses the config's unknownCondition field with UnknownUnlock. CreateActorUnlockCondtion below
    /// differs only in using unlockCondition with UnlockActor.
    /// </summary>
    public TCActorUnlockCondition CreateActorUnknownCondtion(TCActor actor)
    {
        if (actor != null)
        {
            TCActorUnlockCondition condition = null;
            if (actor.config.unknownCondition == string.Empty)
            {
                condition = null;
            }
            else
            {
                condition = CreateCondition(actor, actor.config.unknownCondition, new TCActorUnlockCondition.UnlockAction(actor.UnknownUnlock));
            }
            if (condition != null)
            {
                return condition;
            }
        }
        return null;
    }
    #endregion

    #region 创建ActorUnlock

    public TCActorUnlockCondition CreateActorUnlockCondtion(TCActor actor)
    {
        if (actor != null)
        {
            TCActorUnlockCondition condition = null;
            if (actor.config.unlockCondition == string.Empty)
            {
                condition = null;
            }
            else
            {
                condition = CreateCondition(actor, actor.config.unlockCondition, new TCActorUnlockCondition.UnlockAction(actor.UnlockActor));
            }
            if (condition != null)
            {
                return condition;
            }
        }
        return null;
    }
    #endregion

    #region 解析条件
    /// <summary>
    /// Text after a second ':' is dropped. For example, "Item:5" gives type Item with param "5",
    /// and "Key" alone gives an empty param. Type names must match exactly, case included. Key,
    /// Item and ManualUnlock are constructed directly, while ActorUnlock and MonsterDead go through
    /// their classes' static Create.
    /// </summary>
    public TCActorUnlockCondition CreateCondition(TCActor actor, string configParam, TCActorUnlockCondition.UnlockAction action)
    {
        string[] temp = configParam.Split(':');
        string typeName = temp[0];
        string param = string.Empty;
        if (temp.Length > 1)
        {
            param = temp[1];
        }

        //调用对应class
        if (typeName == "Key")
        {
            return new TCActorUnlockConditionKey(actor, param, action);
        }
        else if (typeName == "ActorUnlock")
        {
            return TCActorUnlockConditionActorUnlock.Create(actor, param, action);
        }
        else if (typeName == "MonsterDead")
        {
            return TCActorUnlockConditionMonsterDead.Create(actor, param, action);
        }
        else if (typeName == "Item")
        {
            return new TCActorUnlockConditionUseItem(actor, param, action);
        }
        else if (typeName == "ManualUnlock")
        {
            return new TCActorUnlockConditionManualUnlock(actor, param, action);
        }
        else
        {
            Debug.LogError("解析解锁类型：" + typeName + "错误");
        }
        return null;
    }
    #endregion

    #endregion

    #region private interface


    #endregion
}
