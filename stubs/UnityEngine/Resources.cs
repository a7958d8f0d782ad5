// Stand-in for the Unity engine (not Unity's code): Resources (files under Assets/Resources; text prefabs;
// placeholder art), AssetBundle (a folder) and WWW (a synchronous file read).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly string[] s_TextExtensions = { ".csv", ".txt", ".xml", ".bytes", ".json", ".ini" };

        internal static void Clear() { s_Cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type t = systemTypeInstance;
            if (t.IsAssignableFrom(typeof(GameObject)))
            {
                Object prefab = Cached(path, typeof(GameObject), () =>
                {
                    string file = FindFile(path, ".prefab");
                    return file == null ? null : Prefab.Read(file);
                });
                if (prefab != null || t == typeof(GameObject)) return prefab;
            }
            if (t.IsAssignableFrom(typeof(TextAsset)))
            {
                Object text = Cached(path, typeof(TextAsset), () =>
                {
                    foreach (string ext in s_TextExtensions)
                    {
                        string file = FindFile(path, ext);
                        if (file != null) return TextAsset.FromFile(file);
                    }
                    return null;
                });
                if (text != null || t == typeof(TextAsset)) return text;
            }
            if (t == typeof(Sprite))
                return Cached(path, t, () => Sprite.Create((Texture2D)Load(path, typeof(Texture2D)), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f)));
            if (t == typeof(AudioClip))
                return Cached(path, t, () => new AudioClip { name = path });
            // Object and other types assignable from Texture2D end up here too, so an untyped Load
            // of a path with no prefab or text file gives a new texture, where Unity gives null.
            if (t.IsAssignableFrom(typeof(Texture2D)))
                return Cached(path, typeof(Texture2D), () => new Texture2D(64, 64) { name = path });
            return null;
        }

        static Object Cached(string path, Type type, Func<Object> load)
        {
            string key = type.Name + "|" + path;
            if (s_Cache.TryGetValue(key, out Object o) && !Object.IsNull(o)) return o;
            o = load();
            s_Cache[key] = o;
            return o;
        }

        /// <summary>Assets/Resources/&lt;path&gt;&lt;ext&gt;, or the path itself when it already names a file.</summary>
        static string FindFile(string path, string ext)
        {
            string root = Application.dataPath + "/Resources/";
            if (File.Exists(root + path + ext)) return root + path + ext;
            if (string.Equals(Path.GetExtension(path), ext, StringComparison.OrdinalIgnoreCase) && File.Exists(root + path)) return root + path;
            return null;
        }
    }

    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, string> m_Files = new Dictionary<string, string>();
        readonly List<string> m_Names = new List<string>();

        AssetBundle() { }

        /// <summary>Opens a folder; its files are named as Unity names bundle assets:
        /// "assets/" + the path below Assets, lower case, forward slashes.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (!Directory.Exists(path)) return null;
            var bundle = new AssetBundle { name = Path.GetFileName(path.TrimEnd('/', '\\')) };
            string assets = Application.dataPath;
            var files = new List<string>(Directory.GetFiles(path, "*", SearchOption.AllDirectories));
            files.Sort(StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                string key = ("assets/" + Path.GetRelativePath(assets, file)).Replace('\\', '/').ToLowerInvariant();
                bundle.m_Names.Add(key);
                bundle.m_Files[key] = file;
            }
            return bundle;
        }

        public string[] GetAllAssetNames() { return m_Names.ToArray(); }

        /// <summary>Reads the named file as a TextAsset (its name is the file name without extension).</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            if (!m_Files.TryGetValue(name.ToLowerInvariant(), out string file)) return null;
            return typeof(T).IsAssignableFrom(typeof(TextAsset)) ? (T)(Object)TextAsset.FromFile(file) : null;
        }

        /// <summary>
        /// Empty here; Unity unloads the bundle and, given true, also destroys the objects loaded
        /// from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    /// <summary>Reads a file:// URL or a plain path at once; a yielded WWW does not wait.</summary>
    public class WWW
    {
        readonly string m_Path;

        public WWW(string url)
        {
            m_Path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
        }

        public bool isDone { get { return true; } }
        public string text { get { return File.Exists(m_Path) ? File.ReadAllText(m_Path) : ""; } }
    }
}
