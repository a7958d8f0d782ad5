/*
 * Plays level 1 to its boss and beyond, both in this process through InGame and as the host
 * program through HostRun, where a second run reads the save a first run wrote. Command sequences
 * are built ahead as string arrays, so the same ones feed InGame.Play and HostRun.Play. In-process
 * tests compare the statistics window with live player and cell state and read PlayerPrefs.txt
 * from the save folder. Host tests check the log for errors and split the output at each UIRoot
 * print.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>
/// Sharing the engine collection keeps these tests from running in parallel with the other engine
/// classes, since InGame resets process-wide static fields.
/// </summary>
[Collection("engine")]
public class LevelCompletionTests
{
    /// <summary>
    /// A new player's way through level 1 to its boss: both tasks, the imp and the chest, picking
    /// up what they throw by hovering it; five points on attack, the imp's key and some gold on the
    /// healer; then the demon, whose death unlocks the boss.
    /// </summary>
    static string[] ToLevelOnesBoss()
    {
        var c = new List<string>(InGame.NewGame);
        // Both local functions only append to c. For example, Do(2, "a", "b") adds a, b, a, b, and
        // nothing runs until the array is played.
        void Do(int times, params string[] commands) { for (int i = 0; i < times; i++) c.AddRange(commands); }
        // Each Pick adds eleven commands: a wait for the images to land, then five enters with 1.2
        // seconds between.
        void Pick() { c.Add("wait 2.5"); Do(5, "enter ThrowImage", "wait 1.2"); }
        foreach (string task in new[] { "Task_100001", "Task_100002" })
        {
            // Each task is clicked four times, with a pick after every click.
            for (int i = 0; i < 4; i++) { c.Add("click " + task); Pick(); }
        }
        Do(6, "click Monster_100006", "wait 1"); Pick();
        c.Add("click EasterEgg_100013"); Pick();
        Do(5, "click BtnAtkAdd", "wait 0.5");
        // Selects item slot 0, then clicks the healer 102007 twice, each click followed by two
        // seconds.
        c.AddRange(new[] { "click ItemBag/0", "wait 0.5", "click Store_102007", "wait 2", "click Store_102007", "wait 2" });
        Do(10, "click Monster_100004", "wait 1"); Pick();
        // Ten seconds let the demon's death unlock the boss.
        c.Add("wait 10");
        return c.ToArray();
    }

    static string[] KillLevelOnesBoss()
    {
        var c = new List<string>();
        // Eight clicks on the boss a second apart, then ten seconds for the statistics window.
        for (int i = 0; i < 8; i++) c.AddRange(new[] { "click Monster_100010", "wait 1" });
        c.Add("wait 10");
        return c.ToArray();
    }

    [Fact]
    public void NewPlayerBeatsLevelOnesBossSeesTheRunsFiguresAndGoesOnToLevelTwo()
    {
        InGame.Play(ToLevelOnesBoss());
        // The boss's background, border and Icon lines show it is on the board before the fight.
        Assert.Contains("Monster_100010 [Icon/Actor/background]\n              BorderBg [Icon/Actor/border]\n              Icon", InGame.Show());
        InGame.Do(KillLevelOnesBoss());
        string screen = InGame.Show();
        TCCombatPlayer player = TCPlayerManager.Instance.player.combat;
        Assert.True(player.alive);
        Assert.Contains("UIStatisticsWnd", screen);
        Assert.Contains("DeadCount \"0\"", screen);
        // The leading spaces pin the match to lines at that depth of the print.
        Assert.Contains("        Level \"" + player.level + "\"", screen);
        Assert.Contains("Exp \"" + player.totalExp + "\"", screen);
        Assert.Contains("        Gold \"" + player.totalGold + "\"", screen);
        // SpendGold is the gold picked up less the gold left.
        Assert.Contains("SpendGold \"" + (player.totalGold - player.gold) + "\"", screen);
        List<TCCell> cells = TCChapterManager.Instance.curChapter.curLevel.GetAllCells();
        // Locked cells are those in Lock or Null status, and OpenCell is the rest. KillMonster
        // counts monster cells less those whose monster is alive.
        int locked = cells.FindAll(c => c.status == TCActor.ActorStatus.Lock || c.status == TCActor.ActorStatus.Null).Count;
        int monsters = cells.FindAll(c => c.type == TCCell.CellType.Monster).Count;
        Assert.Contains("TotalCell \"" + cells.Count + "\"", screen);
        Assert.Contains("OpenCell \"" + (cells.Count - locked) + "\"", screen);
        Assert.Contains("TotalMonster \"" + monsters + "\"", screen);
        int alive = cells.FindAll(c => c.actor is TCMonster m && m.alive).Count;
        Assert.Contains("KillMonster \"" + (monsters - alive) + "\"", screen);
        Assert.Contains("ItemCount \"1\"", screen);
        Assert.Contains("BtnNextLevel", screen);

        // Next level shows level 1's closing story before loading; clicking UILoading closes it.
        InGame.Do("click BtnNextLevel", "wait 30");
        Assert.Contains("Story [UI/Story/level_1_close]\n      Text \"The first gate is open. The road goes on.\"", InGame.Show());
        InGame.Do("click UILoading", "wait 5");
        screen = InGame.Show();
        Assert.DoesNotContain("UIStatisticsWnd", screen);
        Assert.Contains("Monster_101100", screen);
        Assert.Equal(2, TCChapterManager.Instance.curChapter.curLevel.id);
        // Reads the save folder InGame.Play set in the environment. Its PlayerPrefs.txt holds
        // tab-separated name, type and value lines, here level 2 and a progress of 1.
        string prefs = File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH"), "PlayerPrefs.txt"));
        Assert.Contains("levelId\tint\t2", prefs);
        Assert.Contains("chapterProgross\tint\t1", prefs);

        // Level 2's figures count from its own begin: level 1's key is not among its items.
        KillTheBoss();
        screen = InGame.Show();
        Assert.Contains("UIStatisticsWnd", screen);
        Assert.Contains("ItemCount \"0\"", screen);
        Assert.Contains("        Level \"1\"", screen);
    }

    static void KillTheBoss()
    {
        // Takes the current level's first boss id and forces its death, skipping the fight; twenty
        // seconds let the statistics window open.
        var boss = (TCMonster)TCActorManager.Instance.GetActorByConfigId(TCChapterManager.Instance.curChapter.curLevel.bossId[0]);
        boss.combat.ForceDie();
        InGame.Do("wait 20");
    }

    [Fact]
    public void BackToChapterAfterLevelOneShowsLevelTwoAvailableAlsoAfterANewStart()
    {
        // Both host runs share one fresh save folder, so the second sees what the first wrote.
        string save = HostRun.NewSave();
        var commands = new List<string>(ToLevelOnesBoss());
        commands.AddRange(KillLevelOnesBoss());
        commands.AddRange(new[] { "click BtnBackToChapter", "wait 30", "show" });
        HostRun first = HostRun.Play(save, commands.ToArray());
        Assert.True(first.Clean, first.Log);
        // level_3 is followed by Lock while level_2 goes straight to level_3's line, so only level
        // 2 is open. The absence of UIMain shows the chapter map is up.
        Assert.Contains("level_2 [Icon/LevelBackground/level_2]\n        level_3 [Icon/LevelBackground/level_3]\n          Lock", first.LastShow);
        Assert.DoesNotContain("UIMain", first.LastShow);

        // The second run starts again on the same save. Shows[1] is its first print, the chapter
        // map before level 2 is clicked, and the log must contain the line naming level_2.
        HostRun second = HostRun.Play(save, "wait 30", "click BtnStartGame", "wait 10", "show", "click level_2", "wait 30", "show");
        Assert.True(second.Clean, second.Log);
        Assert.Contains("level_2 [Icon/LevelBackground/level_2]\n        level_3 [Icon/LevelBackground/level_3]\n          Lock", second.Shows[1]);
        Assert.Contains("加载成功：level_2", second.Log);
    }

    [Fact]
    public void VolumeSetInALevelIsKeptAndShownByTheTitleSettings()
    {
        string save = HostRun.NewSave();
        HostRun first = HostRun.Play(save, "wait 30", "click BtnStartGame", "wait 30", "click UILoading", "wait 5",
            "enter SystemButton", "wait 2", "click BtnSetting", "wait 2", "slide BgmVolumn 0.3", "click MuteEffect", "show",
            "click BtnBack", "wait 2", "show");
        Assert.True(first.Clean, first.Log);
        // Shows[1] is the settings window after the changes, and Shows[2] comes after Back, once
        // the window has closed.
        Assert.Contains("BgmVolumn (0.3)\n      MuteEffect (off)\n      EffectVolumn (0.8)", first.Shows[1]);
        Assert.DoesNotContain("UIVolumnSettingWnd", first.Shows[2]);
        string prefs = File.ReadAllText(Path.Combine(save, "PlayerPrefs.txt"));
        // Both settings are in PlayerPrefs.txt after the first run ends.
        Assert.Contains("Bgm_V\tfloat\t0.3\n", prefs);
        Assert.Contains("Effect_M\tint\t1\n", prefs);

        // A second run opens settings from the title screen without entering a level and shows the
        // same volume and mute.
        HostRun second = HostRun.Play(save, "wait 30", "click BtnSetting", "wait 5", "show");
        Assert.Contains("BgmVolumn (0.3)\n      MuteEffect (off)", second.LastShow);
    }
}
