/*
 * Defines conditions that decide when an actor's dialogue starts. Each subclass subscribes to an
 * event source in its constructor. When that event fires it calls the shared Check, which asks the
 * subclass's onCheck and, if the owning TCActorDialogue is initialised, calls its OnTriggerTalk.
 * The click variants listen for clicks on the target actor. The attribute variant listens for a
 * TCCombat's attribute and health updates and tests a parsed list of comparisons. The under-attack
 * variant listens for combat actions on a monster. Subscriptions are removed only in finalizers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Base of every dialogue condition; subclasses supply the event subscription and the onCheck test,
/// and this class gates both on the dialogue's state.
/// </summary>
public abstract class TCActorDlgCondition
{
    /// <summary>
    /// Owning dialogue, set once in the constructor; targetActor, player and the trigger call all
    /// go through it.
    /// </summary>
    protected TCActorDialogue m_Dlg;

    public TCActorDlgCondition(TCActorDialogue dlg)
    {
        m_Dlg = dlg;
    }

    public TCActor targetActor
    {
        get 
        {
            return m_Dlg.targetActor; 
        }
    }

    /// <summary>
    /// Entry point for event callbacks. The dialogue must report isInit, and onCheck is not called
    /// until it does, so events arriving before initialisation are dropped rather than queued.
    /// </summary>
    public void Check()
    {
        if (m_Dlg.isInit && onCheck())
        {
            m_Dlg.OnTriggerTalk();
        }
    }

    /// <summary>
    /// Returns true when the condition currently holds; only called from Check.
    /// </summary>
    protected abstract bool onCheck();
}
/// <summary>
/// Triggers on a click on the target actor while that actor is unlocked; onCheck adds no further
/// test.
/// </summary>
public class TCActorDlgConditionClick : TCActorDlgCondition, TCActor.IActorAction
{
    protected TCMonster m_Monster;

    public TCActorDlgConditionClick(TCActorDialogue dlg)
        : base(dlg)
    {
        // A dialogue without a target cannot subscribe to clicks, so construction fails here
        // before RegisterActionListener is reached.
        if (dlg.targetActor == null)
        {
            //参数有误
            throw new System.Exception();
        }

        // Registered only for Click, so OnActorAction is expected to be called only with that type
        // and ignores its type argument.
        targetActor.RegisterActionListener(TCActor.ActionType.Click, this); 
    }

    ~TCActorDlgConditionClick()
    {
        targetActor.UnregisterActionListener(this);
    }

    protected TCPlayer player
    {
        get
        {
            return m_Dlg.player;
        }
    }

    protected override bool onCheck()
    {
        return true;
    }

    /// <summary>
    /// Clicks on an actor whose status is anything other than Unlock never reach Check.
    /// </summary>
    public void OnActorAction(TCActor cell, TCActor.ActionType type)
    {
        if (cell.status == TCActor.ActorStatus.Unlock)
        {
            Check();
        }
    }
}
/// <summary>
/// Same click subscription as its base, but onCheck passes only while the target pillar is in the
/// NotActive state.
/// </summary>
public class TCActorDlgConditionNotActiveAndClick : TCActorDlgConditionClick
{
    protected TCPillar m_Pillar;
    public TCActorDlgConditionNotActiveAndClick(TCActorDialogue dlg)
        : base(dlg)
    {
        // The base constructor has already rejected a null target and registered for clicks; this
        // adds the requirement that the target is a TCPillar.
        if (targetActor == null || !(targetActor is TCPillar))
        {
            throw new System.Exception();
        }
        m_Pillar = targetActor as TCPillar;
    }

    /// <summary>
    /// Clicks on a pillar in any other state are ignored, so the talk can only start before the
    /// pillar is activated.
    /// </summary>
    protected override bool onCheck()
    {
        if (m_Pillar.pillarStatus == TCPillar.PillarStatus.NotActive)
        {
            return true;
        }
        return false;
    }
}
/// <summary>
/// Triggers when combat attributes meet conditions parsed from the dialogue config's param string,
/// such as "HP&lt;30%&amp;STA&gt;5". Segments are joined either all with '|' (any may match) or all
/// with '&amp;' (all must match).
/// </summary>
public class TCActorDlgConditionAttr : TCActorDlgCondition, TCCombat.ICombatAttrUpdate
{
    public class Params
    {
        /// <summary>
        /// Which combat value the segment reads; see ParseValue for the current and maximum each
        /// type maps to.
        /// </summary>
        public AttrType type;
        /// <summary>
        /// Threshold as written; when isPercent is set it is a percentage of the maximum from
        /// ParseValue.
        /// </summary>
        public float value;
        public bool isPercent;
        /// <summary>
        /// One of '&lt;', '=' or '&gt;', also the character the segment was split on.
        /// </summary>
        public char compare;
    }

    public enum LogicType
    {
        Or, And
    }

    public enum AttrType
    {
        HP, STA, ROUND
    }

    private TCCombat m_Combat;
    private List<Params> m_ParamList = new List<Params>();
    /// <summary>
    /// And unless the param string contains '|'; a string with neither separator is a single
    /// segment and behaves the same under either mode.
    /// </summary>
    protected LogicType m_LogicType;

    public TCActorDlgConditionAttr(TCActorDialogue dlg)
        : base(dlg)
    {
        // '|' is checked before '&', so a string containing both is split on '|' only and each
        // piece may still carry an '&' that the comparison parsing does not expect.
        m_LogicType = LogicType.And;
        char logicFlag = '|';
        if (dlg.config.param.IndexOf('|') >= 0)
        {
            m_LogicType = LogicType.Or;
        }
        else if (dlg.config.param.IndexOf('&') >= 0)
        {
            m_LogicType = LogicType.And;
            logicFlag = '&';
        }

        var straryLogic = dlg.config.param.Split(logicFlag);
        // Each segment is expected to be "<Type><op><number>" with an optional '%' after the
        // number.
        foreach (var strParam in straryLogic)
        {
            //simbol
            char compareFlag = '<';
            // Operators are tested in the order '<', '=', '>', so a segment containing more than
            // one is treated as the first that matches in this order.
            if (strParam.IndexOf('<') >= 0)
            {
                compareFlag = '<';
            }
            else if (strParam.IndexOf('=') >= 0)
            {
                compareFlag = '=';
            }
            else if (strParam.IndexOf('>') >= 0)
            {
                compareFlag = '>';
            }
            else
            {
                throw new Exception("参数：" + strParam + "出错");
            }
            //determin combat
            if (m_Dlg.config.id == -1)
            {
                m_Combat = Singleton<TCPlayerManager>.Instance.player.combat;
            }
            else
            {
                var monster = targetActor as TCMonster;
                if (monster == null)
                {
                    throw new Exception("找不到台词触发的对象" + m_Dlg.config.id);
                }
                m_Combat = monster.combat;
            }
            //parse each param
            var strprarms = strParam.Split(compareFlag);
            // Enum.Parse is case-sensitive here, so "hp" throws; a segment with nothing after the
            // operator throws IndexOutOfRangeException. The catch only rethrows, so any parse
            // error aborts construction.
            try
            {
                var type = (AttrType)(int)(Enum.Parse(typeof(AttrType), strprarms[0]));
                var isVal = false;
                float val;
                // Example: "HP<30%" splits into "HP" and "30%"; the '%' is stripped, giving value
                // 30 with isPercent set.
                if (strprarms[1].IndexOf('%') >= 0)
                {
                    isVal = true;
                    val = float.Parse(strprarms[1].Replace("%", string.Empty));
                }
                else
                {
                    val = float.Parse(strprarms[1]);
                }
                //add 
                var param = new Params();
                param.type = type;
                param.value = val;
                param.isPercent = isVal;
                param.compare = compareFlag;
                m_ParamList.Add(param);
            }
            catch
            {
                throw;
            }
        }
        //attaching
        m_Combat.RegisterAttrListener(TCCombat.CombatAttrType.Attr, this);
        m_Combat.RegisterAttrListener(TCCombat.CombatAttrType.HeathStatus, this);
    }

    ~TCActorDlgConditionAttr()
    {
        m_Combat.UnregisterAttrListener(this);
        m_Combat.UnregisterAttrListener(this);
    }

    protected TCPlayer player
    {
        get
        {
            return m_Dlg.player;
        }
    }

    public void OnAttrUpdate(TCCombat.CombatAttrType type, TCCombat combat)
    {
        Check();
    }

    /// <summary>
    /// Evaluates segments in order with short-circuiting: under Or it stops at the first true,
    /// under And at the first false, and returns the last result. An empty list returns false.
    /// </summary>
    protected override bool onCheck()
    {
        bool isOk = false;
        float curValue = 0, maxValue = 0;
        foreach (var param in m_ParamList)
        {
            float val = param.value;
            ParseValue(param, out curValue, out maxValue);
            if (param.isPercent)
            {
                // Example: "HP<30%" with hpMax 200 gives a threshold of 60, so hp 50 passes and hp
                // 60 does not.
                val = val / 100f * maxValue;
            }
            if (param.compare == '<')
            {
                isOk = curValue < val ? true : false;
            }
            else if (param.compare == '=')
            {
                // Exact float equality, so '=' on HP or STA only passes when the value lands
                // exactly on the threshold.
                isOk = curValue == val ? true : false;
            }
            else if (param.compare == '>')
            {
                isOk = curValue > val ? true : false;
            }
            if (m_LogicType == LogicType.Or)
            {
                if (isOk)
                {
                    break;
                }
            }
            else
            {
                if (!isOk)
                {
                    break;
                }
            }
        }
        return isOk;
    }

    /// <summary>
    /// Maps a type to its current and maximum values; the bool result is not used by onCheck.
    /// </summary>
    private bool ParseValue(Params param, out float curValue, out float maxValue)
    {
        switch (param.type)
        {
            case AttrType.HP:
                curValue = m_Combat.hp;
                maxValue = m_Combat.properties.hpMax;
                break;
            case AttrType.ROUND:
                curValue = m_Combat.round;
                // ROUND has no separate maximum, so a percentage is taken of the current round
                // itself.
                maxValue = m_Combat.round;
                break;
            case AttrType.STA:
                curValue = m_Combat.sta;
                maxValue = m_Combat.properties.staMax;
                break;
            default:
                curValue = 0f;
                maxValue = 0f;
                return false;
        }
        return true;
    }
}
/// <summary>
/// Triggers every time the target monster's combat reports UnderAttack; onCheck adds no further
/// test.
/// </summary>
public class TCActorDlgConditionUnderAttack : TCActorDlgCondition, TCCombat.ICombatAction
{
    protected TCMonster m_Monster;

    public TCActorDlgConditionUnderAttack(TCActorDialogue dlg)
        : base(dlg)
    {
        m_Monster = dlg.targetActor as TCMonster;
        // The target must be a monster; a missing target is rejected as well.
        if (m_Monster == null)
        {
            //参数有误
            throw new System.Exception();
        }

        // Only UnderAttack actions are subscribed, so OnCombatAction ignores its arguments and
        // always runs Check.
        m_Monster.combat.RegisterActionListener(TCCombat.CombatAction.UnderAttack, this);
    }

    ~TCActorDlgConditionUnderAttack()
    {
        m_Monster.combat.UnregisterActionListener(this);
    }

    protected TCPlayer player
    {
        get
        {
            return m_Dlg.player;
        }
    }

    protected override bool onCheck()
    {
        return true;
    }

    public void OnCombatAction(TCCombat.CombatAction action, TCCombat actor, TCCombat target, int damage = 0)
    {
        Check();
    }
}
