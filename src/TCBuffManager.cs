/*
 * Loads every buff definition from a CSV when the singleton is built and keeps them in a
 * dictionary keyed by id. It creates TCBuffInstance objects either from a stored id or from a
 * config assembled on the spot. It creates each buff's script by reflection from the config's
 * script name. Every creation failure is logged and returns null, so callers must check the
 * result.
 */
using Game.BuffScript;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TCBuffManager : Singleton<TCBuffManager>
{
    private Dictionary<int, TCBuffConfig> m_BuffConfigDict = new Dictionary<int, TCBuffConfig>();

    public TCBuffManager()
    {
        this._initialize();
    }

    public TCBuffInstance CreateBuffInstance(int id)
    {
        TCBuffConfig buffConfig = this.GetBuffConfig(id);
        if (buffConfig == null)
        {
            // An unknown id logs an error and returns null without throwing.
            Debug.LogError("添加buff失败，找不到buff " + id);
            return null;
        }
        try
        {
            return new TCBuffInstance(buffConfig);
        }
        catch (Exception exception)
        {
            // Exceptions from the TCBuffInstance constructor, such as a script constructor
            // rejecting its param, are logged and become null.
            Debug.LogError(string.Concat(new object[] { "创建buff失败：", id, "\n", exception.Message }));
            return null;
        }
    }

    public TCBuffInstance CreateBuffInstance(string script, string name, int icon, int round, string param, TCCombat combat)
    {
        // This config is not added to the dictionary, and unset fields keep their defaults: id is
        // 0 and canClear is false, so non-forced removal will skip it.
        TCBuffConfig buffConfig = new TCBuffConfig {
            script = script,
            name = name,
            icon = icon,
            durationRound = round,
            param = param
        };
        try
        {
            return new TCBuffInstance(buffConfig);
        }
        catch (Exception exception)
        {
            Debug.LogError("创建buff失败：" + script + "\n" + exception.Message);
            return null;
        }
    }

    public TCBuffScript CreateBuffScript(TCBuffInstance buff)
    {
        // Script "SoulPower" resolves to Game.BuffScript.TCSoulPowerBuff; the class needs a public
        // constructor that takes one TCBuffInstance.
        string typeName = "Game.BuffScript.TC" + buff.config.script + "Buff";
        try
        {
            Type type = Type.GetType(typeName);
            return (Activator.CreateInstance(type, new object[] { buff }) as TCBuffScript);
        }
        catch
        {
            // A missing type or a constructor that throws lands here; the result is null, not an
            // exception.
            Debug.LogError("创建buff script " + typeName + "失败");
            return null;
        }
    }

    protected void _initialize()
    {
        this.LoadConfig();
    }

    public TCBuffConfig GetBuffConfig(int id)
    {
        if (this.m_BuffConfigDict.ContainsKey(id))
        {
            return this.m_BuffConfigDict[id];
        }
        return null;
    }

    public void Initialize()
    {
    }

    protected void LoadConfig()
    {
        CsvReader reader = new CsvReader("Config/Buff/BuffConfig.csv", true);
        if (reader.IsCanRead())
        {
            // The first two lines are skipped before the data rows are read.
            reader.ReadLine();
            reader.ReadLine();
            while (reader.IsCanRead())
            {
                // Columns are read in this fixed order, so the CSV layout must match it.
                TCBuffConfig item = new TCBuffConfig {
                    id = reader.ReadInt(-1),
                    script = reader.ReadString(null),
                    name = reader.ReadString(null),
                    icon = reader.ReadInt(-1),
                    effectId = reader.ReadInt(-1),
                    effectLoop = reader.ReadInt(0) != 0,
                    sound = reader.ReadInt(0),
                    type = (TCBuffCommon.BuffType) reader.ReadInt(-1),
                    desc = reader.ReadString(null),
                    canClear = reader.ReadInt(1) == 1,
                    visable = reader.ReadInt(1) == 1,
                    durationRound = reader.ReadInt(-1),
                    param = reader.ReadString(null)
                };
                // Dictionary.Add throws on a repeated id, so ids in the CSV must be unique.
                this.m_BuffConfigDict.Add(item.id, item);
                reader.ReadLine();
            }
        }
    }
}
