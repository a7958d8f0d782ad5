/*
 * Drives the title screen through scripted runs and checks each show snapshot. The assertions
 * index the script's first show as 1. The settings tests play a second run on the same save folder
 * to prove that choices persist through PlayerPrefs.txt.
 */
using System.IO;
using Xunit;

public class TitleTests
{
    [Fact]
    public void QuitAsksFirstCancelKeepsTheTitleAndOkEndsTheProgram()
    {
        HostRun run = HostRun.Play(HostRun.NewSave(),
            "wait 30", "click BtnQuitGame", "wait 1", "show",
            "click BtnCancel", "wait 1", "show",
            "key Escape", "wait 1", "show",
            "click BtnOK", "wait 1", "show");
        Assert.True(run.Ended);
        Assert.True(run.Clean, run.Log);
        string[] shows = run.Shows;
        Assert.Equal(4, shows.Length);
        // The first script show follows the quit click, so the confirm dialog must be open with
        // its question.
        Assert.Contains("UIConfirmWnd", shows[1]);
        Assert.Contains("Text \"Quit the game?\"", shows[1]);
        // Cancel must remove both the dialog and its modal parent, leaving the title buttons in
        // place.
        Assert.DoesNotContain("UIConfirmWnd", shows[2]);
        Assert.DoesNotContain("UIModelWndParent", shows[2]);
        Assert.Contains("BtnQuitGame", shows[2]);
        // Escape on the bare title opens the same quit question.
        Assert.Contains("Text \"Quit the game?\"", shows[3]);
        // After OK the game has quit, so the last show is never run.
    }

    [Fact]
    public void SettingsHideTheTitleButtonsAndKeepTheMusicMutedForTheNextRun()
    {
        string save = HostRun.NewSave();
        HostRun first = HostRun.Play(save,
            "wait 30", "click BtnSetting", "wait 5", "show",
            "click MuteBgm", "click BtnBack", "wait 5", "show");
        Assert.True(first.Clean, first.Log);
        string[] shows = first.Shows;
        Assert.Contains("MuteBgm (on)", shows[1]);
        Assert.DoesNotContain("BtnStartGame", shows[1]);
        Assert.DoesNotContain("UISettingWnd", shows[2]);
        Assert.Contains("BtnStartGame", shows[2]);
        // Muting is saved as Bgm_M with type int and value 1, tab separated.
        Assert.Contains("Bgm_M\tint\t1", File.ReadAllText(Path.Combine(save, "PlayerPrefs.txt")));

        HostRun second = HostRun.Play(save, "wait 30", "click BtnSetting", "wait 5", "show");
        // A fresh run on the same save reads the pref back, so the music toggle starts off while
        // the untouched effect toggle stays on.
        Assert.Contains("MuteBgm (off)", second.LastShow);
        Assert.Contains("MuteEffect (on)", second.LastShow);
    }

    [Fact]
    public void ResolutionAndWindowModeApplyAndEscapeClosesTheSettings()
    {
        string save = HostRun.NewSave();
        HostRun first = HostRun.Play(save,
            "wait 30", "click BtnSetting", "wait 5", "click BtnResolution_720", "click BtnWindow", "show",
            "key Escape", "wait 5", "show");
        Assert.True(first.Clean, first.Log);
        string[] shows = first.Shows;
        Assert.Contains("ResolutionText [UI/Setting/resolution_720]", shows[1]);
        Assert.Contains("FunllScreenText [UI/Setting/fullScreen_off]", shows[1]);
        Assert.DoesNotContain("UISettingWnd", shows[2]);
        Assert.Contains("BtnQuitGame", shows[2]);
        // Escape here only closes the settings; it must not also reach the title and open the quit
        // dialog.
        Assert.DoesNotContain("UIConfirmWnd", shows[2]);
        string prefs = File.ReadAllText(Path.Combine(save, "PlayerPrefs.txt"));
        Assert.Contains("Resolution\tint\t3", prefs);
        Assert.Contains("FullScreen\tint\t0", prefs);

        HostRun second = HostRun.Play(save, "wait 30", "click BtnSetting", "wait 5", "show");
        Assert.Contains("ResolutionText [UI/Setting/resolution_720]", second.LastShow);
        Assert.Contains("FunllScreenText [UI/Setting/fullScreen_off]", second.LastShow);
    }
}
