using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

/// <summary>
/// Runs the start command's program, as a person does from the README, on one save folder of
/// the test's own, with the commands given on stdin.
/// </summary>
public class HostRun
{
    public string Screen;
    public string Log;
    public bool Ended;

    public static string Root
    {
        get
        {
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "Assets")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }
    }

    /// <summary>A save that has reached level 3 (levels 1 and 2 finished).</summary>
    public const string SaveAtLevelThree = "RunFirstTime\tint\t1\ncreateTime\tstring\t-8584044079396362610\nlastSaveTime\tstring\t-8584044079396362610\nplayTime\tstring\t0\nchapterId\tint\t1\nlevelId\tint\t3\nchapterProgross\tint\t2\n";

    public static string NewSave()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static HostRun Play(string save, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            WorkingDirectory = Root,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.Environment["UNITY_PERSISTENT_DATA_PATH"] = save;
        start.Environment["UNITY_RANDOM_SEED"] = "1";
        using (Process p = Process.Start(start))
        {
            Task<string> screen = p.StandardOutput.ReadToEndAsync();
            Task<string> log = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(string.Join("\n", commands) + "\n");
            p.StandardInput.Close();
            bool ended = p.WaitForExit(120000);
            if (!ended)
            {
                p.Kill();
            }
            return new HostRun { Screen = screen.Result, Log = log.Result, Ended = ended };
        }
    }

    /// <summary>
    /// The `show` prints, from the second item on (the first is what came before them).
    /// </summary>
    public string[] Shows
    {
        get { return Regex.Split(Screen, "^UIRoot.*\n", RegexOptions.Multiline); }
    }

    /// <summary>
    /// The lines of the last `show` print.
    /// </summary>
    public string LastShow
    {
        get
        {
            int i = Screen.LastIndexOf("UIRoot", StringComparison.Ordinal);
            return i < 0 ? "" : Screen.Substring(i);
        }
    }

    public bool Clean
    {
        get { return !Log.Contains("Error:") && !Log.Contains("Exception:"); }
    }
}
