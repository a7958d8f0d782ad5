using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[CollectionDefinition("engine")]
public class EngineCollection { }

/// <summary>
/// Plays the game inside the test process, as the host does: the engine stand-in and every static
/// field of the game's code (the items of a read-only list) are first put back as they were before
/// the first test, and the save goes to a folder of the test's own.
/// </summary>
public static class InGame
{
    static List<KeyValuePair<FieldInfo, object>> s_Statics;

    /// <summary>The commands that start a new game, which loads level 1, and close its story page.</summary>
    public static readonly string[] NewGame = { "wait 30", "click BtnStartGame", "wait 30", "click UILoading", "wait 5" };

    static IEnumerable<FieldInfo> StaticFields()
    {
        foreach (Type type in typeof(TCCell).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters)
            {
                continue;
            }
            Type owner = type;
            var owners = new List<Type> { type };
            while ((owner = owner.BaseType) != null && owner.IsGenericType && owner.GetGenericTypeDefinition() == typeof(Singleton<>))
            {
                owners.Add(owner);
            }
            foreach (Type t in owners)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsLiteral && (!f.IsInitOnly || f.GetValue(null) is IList))
                    {
                        yield return f;
                    }
                }
            }
        }
    }

    static object Copy(object value)
    {
        return value is IList list && value.GetType().IsGenericType ? Activator.CreateInstance(value.GetType(), list) : value;
    }

    /// <summary>Starts the game from the start scene, on a new save, and runs the commands.</summary>
    public static void Play(params string[] commands)
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", HostRun.NewSave());
        Environment.SetEnvironmentVariable("UNITY_RANDOM_SEED", "1");
        if (s_Statics == null)
        {
            s_Statics = StaticFields().Select(f => new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null)))).ToList();
        }
        UnityEngine.Player.Reset();
        foreach (var kv in s_Statics)
        {
            if (kv.Key.IsInitOnly)
            {
                // A read-only list keeps its object and gets its first items back.
                IList list = (IList)kv.Key.GetValue(null);
                list.Clear();
                foreach (object item in (IList)kv.Value)
                {
                    list.Add(item);
                }
            }
            else
            {
                kv.Key.SetValue(null, Copy(kv.Value));
            }
        }
        Program.LayOutScene();
        Do(commands);
    }

    /// <summary>Starts the game on a save that has reached the level, opens it from the chapter map
    /// and runs the commands.</summary>
    public static void PlayAtLevel(int level, params string[] commands)
    {
        Play();
        PlayerPrefs.SetInt("RunFirstTime", 1);
        foreach (string key in new[] { "createTime", "lastSaveTime", "playTime" })
        {
            PlayerPrefs.SetString(key, "-8584044079396362610");
        }
        PlayerPrefs.SetInt("chapterId", 1);
        PlayerPrefs.SetInt("levelId", level);
        PlayerPrefs.SetInt("chapterProgross", level - 1);
        Do("wait 30", "click BtnStartGame", "wait 10", "click level_" + level, "wait 30", "click UILoading", "wait 5");
        Do(commands);
    }

    public static TCCombatPlayer Player
    {
        get { return TCPlayerManager.Instance.player.combat; }
    }

    public static TCMonster Monster(int id)
    {
        return TCActorManager.Instance.GetActorByConfigId(id) as TCMonster;
    }

    /// <summary>Runs host commands, as typed on the start command's stdin.</summary>
    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Run(command.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
    }

    /// <summary>What `show` prints now.</summary>
    public static string Show()
    {
        return UnityEngine.Player.Show(GameObject.Find("UIRoot"));
    }
}
