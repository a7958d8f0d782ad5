/*
 * Holds one configured line of dialogue for an actor. Initialize resolves the actor the line is
 * aimed at, builds a trigger condition from the config's condition name and copies the message.
 * OnTriggerTalk makes the actor speak the line. Before speaking, GetTrueMessage replaces each
 * $number$ token with text from TCActorDialogueScript.GetParam. Initialize must run before
 * OnTriggerTalk, because the message and the condition are set only there.
 */
using UnityEngine;
using System.Collections.Generic;

public class TCActorDialogue
{
    protected TCActorDialogueConfig m_Config;
    protected TCActor m_Actor;
    /// <summary>
    /// Raw text copied from the config by parseMessage; it may contain $id$ tokens.
    /// </summary>
    protected string m_Message;
    /// <summary>
    /// Set the first time the line is spoken; for non-repeat dialogue it blocks any later speech.
    /// </summary>
    protected bool m_isTriggered;
    protected TCActorDlgCondition m_Condition;

    protected bool m_isInitialize;

    protected TCActor m_targetActor;

    //initialize
    public TCActorDialogue(TCActorDialogueConfig config, TCActor actor)
    {
        m_Config = config;
        m_Actor = actor;

        m_isTriggered = false;

        m_Message = string.Empty;
    }

    public TCActorDialogueConfig config
    {
        get { return m_Config; }
    }

    public TCActor actor
    {
        get { return m_Actor; }
    }

    public bool isInit
    {
        get
        {
            return m_isInitialize;
        }
    }

    public TCActor targetActor
    {
        get { return m_targetActor; }
    }

    public TCPlayer player
    {
        get { return Singleton<TCPlayerManager>.Instance.player; }
    }

    public void Initialize()
    {
        try
        {
            // The target is resolved only once. A targetId of 0 means the dialogue's own actor;
            // any other value looks up the actor with that config id.
            if (m_targetActor == null)
            {
                if (config.targetId == 0)
                {
                    m_targetActor = m_Actor;
                }
                else
                {
                    m_targetActor = Singleton<TCActorManager>.Instance.GetActorByConfigId(config.targetId);
                }
            }

            CreateCondition();
            parseMessage();
            m_isInitialize = true;
        }
        catch (System.Exception e)
        {
            string ex = "对象" + actor.config.id + "在解析对白时出错！" + e.Message;
            throw new System.Exception (ex);
        }
    }

    /// <summary>
    /// Splits the message into plain runs and $id$ tokens, then joins the plain runs with the
    /// script text for each id. Example: "Hi $1000$!" splits into "Hi ", "$1000" and "!", and
    /// becomes "Hi abc!" through Script_1000. An unpaired $ or a non-numeric id logs an error and
    /// returns an empty string.
    /// </summary>
    private string GetTrueMessage()
    {
        string res = m_Message;
        if(m_Message.IndexOf('$')>=0)
        {
            List<string> msgs = new List<string>();
            string str = m_Message;
            int idx = str.IndexOf('$');
            while(idx >= 0)
            {
                msgs.Add(str.Substring(0, idx));
                str = str.Substring(idx + 1);
                idx = str.IndexOf('$');
                // An opening $ with no closing $ is malformed.
                if(idx<0)
                {
                    Debug.LogError("解析对白出错："+m_Message);
                    return string.Empty;
                }
                msgs.Add("$"+str.Substring(0, idx));
                str = str.Substring(idx + 1);
                idx = str.IndexOf('$');
            }
            msgs.Add(str);

            res = string.Empty;
            foreach(string str1 in msgs)
            {
                // Plain runs are copied unchanged, including the empty ones that appear between
                // adjacent tokens.
                if(str1.Length == 0 || str1[0]!='$')
                {
                    res+=str1;
                    continue;
                }
                int scriptId = 0;
                if(!int.TryParse(str1.Substring(1),out scriptId))
                {
                    Debug.LogError("解析对白出错："+m_Message);
                    return string.Empty;                    
                }
                res+=TCActorDialogueScript.GetParam(scriptId);
            }
        }
        return res;
    }

    protected bool parseMessage()
    {
        m_Message = string.Empty;
        m_Message = config.message;
        return true;
    }

    /// <summary>
    /// Maps the condition name to a condition class. An unknown name logs an error and leaves
    /// m_Condition as it was.
    /// </summary>
    private void CreateCondition()
    {
        if(config.condition == "Attr")
        {
            m_Condition = new TCActorDlgConditionAttr(this);
        }
        else if(config.condition == "UnderAttack")
        {
            m_Condition = new TCActorDlgConditionUnderAttack(this);
        }
        else if(config.condition == "Click")
        {
            m_Condition = new TCActorDlgConditionClick(this);
        }
        else if (config.condition== "NotActiveAndClick")
        {
            m_Condition = new TCActorDlgConditionNotActiveAndClick(this);
        }
        else
        {
            Debug.LogError("创建对话触条件" + actor.config.id + "出错，找不到触发条件" + config.condition);
        }
    }

	public void OnTriggerTalk()
	{
		// Non-repeat dialogue speaks only the first time, and it drops its condition on every
		// call.
		if (!config.isRepeat)
		{
			if (!m_isTriggered)
			{
				m_isTriggered = true;
				m_Actor.OnTalk(GetTrueMessage(), true, 8f);
			}
			m_Condition = null;
		}
		else 
		{
            // Repeatable dialogue is skipped while the actor is still speaking an earlier
            // triggered line.
            if (m_isTriggered && m_Actor.IsTalking)
            {
                return;
            }

            m_isTriggered = true;
            m_Actor.OnTalk(GetTrueMessage(), true, 8f);
		}
	}
}
