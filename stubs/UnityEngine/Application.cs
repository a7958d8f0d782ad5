// Stand-in for the Unity engine (not Unity's code): Application (paths, Quit, log events), Debug (one line
// per message on stderr) and Time (simulated, 0.02 s a frame).
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        /// <summary>The checkout's Assets folder: the first folder from the working directory (else the
        /// program's folder) upward that has an Assets child.</summary>
        public static string dataPath
        {
            get
            {
                string found = FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory)
                    ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets");
                return found.Replace('\\', '/');
            }
        }

        static string FindAssets(string start)
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "Assets");
                if (Directory.Exists(candidate)) return candidate;
            }
            return null;
        }

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameStandIn");
                Directory.CreateDirectory(path);
                return path.Replace('\\', '/');
            }
        }

        /// <summary>
        /// Always true in this stub; Unity's isPlaying is false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        /// <summary>
        /// This only sets Player.quit and closes nothing itself, while Unity's Quit shuts the
        /// running player down and is ignored in the editor.
        /// </summary>
        public static void Quit() { Player.quit = true; }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            try
            {
                logMessageReceived?.Invoke(condition, stackTrace, type);
                logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
            }
            catch (Exception) { }
        }
    }

    public static class Debug
    {
        static void Write(string prefix, string message, string stackTrace, LogType type)
        {
            Console.Error.WriteLine(prefix + message);
            if (!string.IsNullOrEmpty(stackTrace)) Console.Error.WriteLine(stackTrace);
            Application.Raise(message, stackTrace ?? "", type);
        }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write("Log: ", Text(message), "", LogType.Log); }
        public static void LogWarning(object message) { Write("Warning: ", Text(message), "", LogType.Warning); }
        public static void LogError(object message) { Write("Error: ", Text(message), "", LogType.Error); }
        /// <summary>"Exception: Type: message", then the stack trace without the reflection frames the
        /// stand-in's own calls add.</summary>
        public static void LogException(Exception exception)
        {
            var trace = new System.Text.StringBuilder();
            foreach (string line in (exception.StackTrace ?? "").Split('\n'))
                if (line.Trim().Length > 0 && !line.Contains(" System.Reflection.") && !line.Contains(" System.RuntimeMethodHandle.") && !line.Contains(" UnityEngine.Engine."))
                    trace.Append(trace.Length > 0 ? "\n" : "").Append(line.TrimEnd('\r'));
            Write("Exception: ", exception.GetType().Name + ": " + exception.Message, trace.ToString(), LogType.Exception);
        }
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        /// <summary>
        /// This is always the fixed step, so deltaTime equals fixedDeltaTime; Unity's deltaTime is
        /// the measured time the last frame took.
        /// </summary>
        public static float deltaTime { get { return Engine.Step; } }
        public static float fixedDeltaTime { get { return Engine.Step; } }
    }
}
