// Stand-in for the Unity engine (not Unity's code): Screen, Display, QualitySettings and Cursor keep state only.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public override string ToString() { return width + " x " + height; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        internal static void Reset() { width = 1920; height = 1080; fullScreen = true; }
    }

    public class Display
    {
        static readonly Display s_Main = new Display();
        public static Display main { get { return s_Main; } }
        /// <summary>
        /// Always 1920 by 1080 here, unlike Unity, which reports the display's native resolution.
        /// </summary>
        public int systemWidth { get { return 1920; } }
        public int systemHeight { get { return 1080; } }
    }

    public static class QualitySettings
    {
        static int s_Level;
        public static void SetQualityLevel(int index) { s_Level = index; }
    }

    public enum CursorMode { Auto, ForceSoftware }
    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
        internal static Texture2D texture;   // the one last set, which `show` prints
        /// <summary>
        /// Hotspot and cursorMode are ignored here; Unity uses both.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { Cursor.texture = texture; }
    }
}
