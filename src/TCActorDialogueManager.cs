/*
 * Reads the actor dialogue tables from two CSV files and builds dialogue objects for actors from
 * them. The constructor fills one dictionary of dialogue settings and one of dialogue text, both
 * keyed by integer id. CreateDialogue reads the dialogue id from an actor's config and builds
 * either the base dialogue type or the type named in the config's script column.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.UI;

/// <summary>
/// 对话配置数据读取.
/// </summary>
public class TCActorDialogueManager : Singleton<TCActorDialogueManager>
{
    /// <summary>
    /// Dialogue settings by id, filled once in the constructor.
    /// </summary>
    private Dictionary<int, TCActorDialogueConfig> m_ConfigDict = new Dictionary<int, TCActorDialogueConfig>();

    /// <summary>
    /// Dialogue text by id.
    /// </summary>
    private Dictionary<int, string> m_DialogueData = new Dictionary<int, string>();

    public TCActorDialogueManager()
    {
        _initialize();
    }

    /// <summary>
    /// Empty, since all loading already happened in the constructor.
    /// </summary>
    public void Initialize()
    {

    }
  
    private void _initialize()
    {
        LoadConfig();
        LoadDialogueData();
    }

    /// <summary>
    /// 加载configData
    /// </summary>
    private void LoadConfig()
    {
        CsvReader reader = new CsvReader("Config/Actor/ActorDialogue.csv", true);
        if (reader.IsCanRead())
        {
            reader.ReadLine();///列注释
            reader.ReadLine();//列标记

            // ReadLine still runs for description rows, so they are skipped instead of looping
            // forever.
            while (reader.IsCanRead())
            {
                if (reader.IsDescription() == false)
                {
                    TCActorDialogueConfig config = new TCActorDialogueConfig();
                    config.id = reader.ReadInt(-1);
                    config.condition = reader.ReadString(null);
                    // Columns are read in fixed order; for isRepeat 0 means false and any other
                    // number true.
                    config.isRepeat = (reader.ReadInt(0) == 0) ? false : true;
                    config.param = reader.ReadString(null);
                    config.targetId = reader.ReadInt(0);
                    config.message = reader.ReadString(null);
                    config.script = reader.ReadString(null);
                    // Dictionary.Add throws on a repeated id, so ids must be unique in the file.
                    m_ConfigDict.Add(config.id, config);
                }
                reader.ReadLine();
            }
        }
    }
    
    /// <summary>
    /// 加载对话文本数据。
    /// </summary>
    private void LoadDialogueData()
    {
        CsvReader reader = new CsvReader("Config/Actor/ActorDialogueData.csv", true);
        if (reader.IsCanRead())
        {
            reader.ReadLine();///列注释
            reader.ReadLine();//列标记

            while (reader.IsCanRead())
            {
                // This table has no description-row check, so every row after the two headers must
                // hold an id and a text.
                int id = reader.ReadInt(-1);
     
                m_DialogueData.Add(id, reader.ReadString(null));

                reader.ReadLine();
            }
        }
    }

    /// <summary>
    /// 获取对话文本
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string GetDialogueText(int id)
    {
        if (m_DialogueData.ContainsKey(id))
        {
            return m_DialogueData[id];
        }
        // A missing id gives an empty string, not null.
        return string.Empty;
    }

    public TCActorDialogue CreateDialogue(TCActor actor)
    {
        string dialogueData = actor.config.dialogue;
        int dialogueId = 0;

        // The actor's dialogue field holds a numeric id such as "12"; null, empty or non-numeric
        // text means the actor has no dialogue.
        if ((dialogueData == null) || (dialogueData == string.Empty) || (int.TryParse(dialogueData, out dialogueId) == false))
        {
            return null;
        }

        if(m_ConfigDict.ContainsKey(dialogueId) == false)
        {
            return null;
        }

        TCActorDialogueConfig config = m_ConfigDict[dialogueId];
        if (config.script == string.Empty)
        {
            TCActorDialogue dialogue = new TCActorDialogue(config, actor);
            return dialogue;
        }
        else
        {
            // The script column names a type that is created through a constructor taking (config,
            // actor); if it is not a TCActorDialogue, the as cast returns null.
            Type type = System.Type.GetType(config.script);
            TCActorDialogue dialogue = Activator.CreateInstance(type, config, actor) as TCActorDialogue;
            return dialogue;
        }
    }
}
