/*
 * Each fact runs the whole game through HostRun.Play, with a save folder and a list of steps. Each
 * show step captures the screen into run.Shows, and run.Log and run.Clean report how the run went.
 * State carries from one run to the next only through the PlayerPrefs.txt file in the save folder.
 * The facts check it after a run or write it before one.
 */
using System.IO;
using Xunit;

public class ChapterTests
{
    /// <summary>
    /// A new game shows level 1's story page: its name, picture and open text, then its second
    /// picture; a click before loading is done leaves it open, a click after it closes it.
    /// </summary>
    [Fact]
    public void NewGameShowsLevelOnesStoryPageThenSavesAndLoadsLevelOneWithTheHud()
    {
        // The same save path is read back at the end to check what the game stored.
        string save = HostRun.NewSave();
        // The assertions use shows[1] to shows[4] and LastShow, so the number and order of the
        // show steps here must stay in line with those indices.
        HostRun run = HostRun.Play(save, "wait 30", "click BtnStartGame", "wait 8", "show", "click UILoading", "wait 1", "show",
            "wait 6", "show", "wait 20", "show", "click UILoading", "wait 5", "show");
        // The log is passed as the message, so a run that is not clean prints its log.
        Assert.True(run.Clean, run.Log);
        Assert.Contains("加载成功：level_1", run.Log);
        string[] shows = run.Shows;
        Assert.Contains("UILoading []\n      background []\n      Story [UI/Story/level_1_open]\n      Text \"The road into the valley", shows[1]);
        Assert.Contains("LevelName \"Level 1\"", shows[1]);
        Assert.Contains("Story [UI/Story/level_1_open]", shows[2]);
        Assert.Contains("Story [UI/Story/level_1_open_ex]", shows[3]);
        Assert.Contains("ClickTips \"Click to continue\"", shows[4]);
        string screen = run.LastShow;
        Assert.DoesNotContain("UILoading", screen);
        Assert.Contains("UIMain", screen);
        Assert.Contains("Level \"1\"", screen);
        Assert.Contains("Gold \"0\"", screen);
        // The HUD shows hp 100/100, stamina 20/20, attack 10(+0) and defence 5(+0), the same base
        // values that the buff tests start from.
        Assert.Contains("Text \"100 / 100\"", screen);
        Assert.Contains("Text \"20 / 20\"", screen);
        Assert.Contains("Text \"10(+0)\"", screen);
        Assert.Contains("Text \"5(+0)\"", screen);
        Assert.Contains("Room_0", screen);
        Assert.Contains("Monster_100010", screen);
        Assert.Contains("Task_100001", screen);
        Assert.DoesNotContain("UIChapterMap", screen);
        Assert.DoesNotContain("UITitle", screen);
        // Each saved line holds a name, a type and a value separated by tabs, and createTime must
        // not be saved as 0.
        string prefs = File.ReadAllText(Path.Combine(save, "PlayerPrefs.txt"));
        Assert.Contains("chapterId\tint\t1", prefs);
        Assert.Contains("levelId\tint\t1", prefs);
        Assert.DoesNotContain("createTime\tstring\t0\n", prefs);
    }

    [Fact]
    public void ContinueOpensTheMapWhereOnlyReachedLevelsCanBeLoaded()
    {
        string save = HostRun.NewSave();
        // The first run plays a new game into this save, so the second run continues from it.
        HostRun.Play(save, InGame.NewGame);
        HostRun run = HostRun.Play(save, "wait 30", "click BtnStartGame", "wait 10", "show",
            "enter level_2", "wait 1", "show", "exit level_2",
            "click level_2", "wait 10", "show",
            "click level_1", "wait 30", "show");
        Assert.True(run.Clean, run.Log);
        string[] shows = run.Shows;
        // Only level_2 has a Lock under it.
        Assert.Contains("        level_1 [Icon/LevelBackground/level_1]\n        level_2 [Icon/LevelBackground/level_2]\n          Lock", shows[1]);
        Assert.DoesNotContain("UITitle", shows[1]);
        Assert.Contains("UILevelTips []\n      Text \"Level 2\"", shows[2]);
        // Clicking the locked level_2 leaves the map open and does not start a level.
        Assert.Contains("UIChapterMap", shows[3]);
        Assert.DoesNotContain("UIMain", shows[3]);
        Assert.Contains("UIMain", shows[4]);
        Assert.Contains("Monster_100010", shows[4]);
        Assert.DoesNotContain("UIChapterMap", shows[4]);
    }

    /// <summary>
    /// A save at level 3: the title lights three slots of its circle, and the map opens levels 1
    /// to 3 and keeps level 4 locked.
    /// </summary>
    [Fact]
    public void SavedLevelUnlocksEveryLevelUpToIt()
    {
        string save = HostRun.NewSave();
        // The prefs are written before launch, so the game reads a level 3 save when it starts.
        File.WriteAllText(Path.Combine(save, "PlayerPrefs.txt"), HostRun.SaveAtLevelThree);
        HostRun run = HostRun.Play(save, "wait 30", "show", "click BtnStartGame", "wait 10", "show", "click level_3", "wait 30", "show");
        Assert.True(run.Clean, run.Log);
        string[] shows = run.Shows;
        Assert.Contains("level_3 [UI/Title/level_3_sel]", shows[1]);
        Assert.Contains("level_4 [UI/Title/level_4]", shows[1]);
        Assert.Contains("level_3 [Icon/LevelBackground/level_3]\n        level_4 [Icon/LevelBackground/level_4]\n          Lock", shows[2]);
        // No Lock appears in the text before level_4's entry, so levels 1 to 3 are all open.
        Assert.DoesNotContain("Lock", shows[2].Substring(0, shows[2].IndexOf("level_4 [")));
        Assert.Contains("加载成功：level_3", run.Log);
    }

    [Fact]
    public void ExitLeavesTheLevelForTheMapAndResumeStartsItAgain()
    {
        // Exit goes to the map, level_1 is loaded from the map, and then the level is started
        // again with resume.
        HostRun run = HostRun.Play(HostRun.NewSave(), "wait 30", "click BtnStartGame", "wait 30", "click UILoading", "wait 5",
            "enter SystemButton", "wait 2", "click BtnExit", "wait 10", "show",
            "click level_1", "wait 30", "click UILoading", "wait 5", "enter SystemButton", "wait 2", "click BtnResume", "wait 30", "show");
        Assert.True(run.Clean, run.Log);
        string[] shows = run.Shows;
        Assert.Contains("level_1 [Icon/LevelBackground/level_1]\n          Select", shows[1]);
        Assert.DoesNotContain("UIMain", shows[1]);
        Assert.DoesNotContain("Room_0", shows[1]);
        Assert.Contains("UIMain", shows[2]);
        Assert.Contains("Monster_100010", shows[2]);
        Assert.Contains("Story [UI/Story/level_1_open_ex]\n      Text \"The road into the valley", shows[2]);
        // Splitting on a text that occurs N times gives N+1 pieces, so 3 means level_1 loaded once
        // at start, once from the map and once on resume.
        Assert.Equal(3, run.Log.Split("加载成功：level_1").Length - 1);
    }
}
