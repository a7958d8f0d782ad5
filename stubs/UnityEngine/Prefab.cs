// Stand-in for the Unity engine (not Unity's code): reads the stand-in's own text prefab format (not Unity's
// YAML) into a GameObject tree that lives outside the scene.
//
//   # comment
//   Window Image UIMain            one object a line: name, then component class names
//     Image.sprite=UI/Frame        an inspector value on the line's owner (one level deeper)
//     Title Text                   a child object (one level deeper, two spaces a level)
//       Text.text=Hello\nWorld
//     Panel! Image                 "!" after the name: the object starts inactive
//     ScrollRect.content=Panel     object/component fields take a path below the owner ("/a/b": from the root)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    internal static class Prefab
    {
        static readonly Regex s_Field = new Regex(@"^(\w+)\.(\w+)=(.*)$");
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        sealed class Assignment { public GameObject go; public string component, member, value; public int line; }

        internal static GameObject Read(string file)
        {
            GameObject root = null;
            var byDepth = new List<GameObject>();
            var assignments = new List<Assignment>();
            string[] lines = File.ReadAllLines(file);
            for (int n = 0; n < lines.Length; n++)
            {
                string raw = lines[n], text = raw.Trim();
                if (text.Length == 0 || text.StartsWith("#")) continue;
                int depth = (raw.Length - raw.TrimStart(' ').Length) / 2;
                GameObject owner = depth > 0 && depth - 1 < byDepth.Count ? byDepth[depth - 1] : null;
                Match m = s_Field.Match(text);
                if (m.Success)
                {
                    if (owner == null) { Error(file, n, "a value line needs an object one level up"); continue; }
                    assignments.Add(new Assignment { go = owner, component = m.Groups[1].Value, member = m.Groups[2].Value, value = m.Groups[3].Value, line = n });
                    continue;
                }
                List<string> tokens = Tokens(text);
                string name = tokens[0];
                bool active = true;
                if (tokens.Count > 1 && tokens[1] == "!") { active = false; tokens.RemoveAt(1); }
                else if (name.EndsWith("!") && !text.StartsWith("\"")) { active = false; name = name.Substring(0, name.Length - 1); }
                if (depth == 0 ? root != null : owner == null) { Error(file, n, "object outside the prefab's single root"); continue; }
                var go = new GameObject(name, true, false, owner != null ? owner.m_Transform : null);
                go.m_ActiveSelf = active;
                if (depth == 0) root = go;
                if (byDepth.Count > depth) byDepth.RemoveRange(depth, byDepth.Count - depth);
                byDepth.Add(go);
                for (int i = 1; i < tokens.Count; i++)
                {
                    Type type = FindType(tokens[i]);
                    if (type == null) Error(file, n, "no component class named " + tokens[i]);
                    else Engine.AddComponent(go, type, false);
                }
            }
            foreach (Assignment a in assignments)
            {
                try { Apply(a, root); }
                catch (Exception e) { Error(file, a.line, e.Message); }
            }
            return root;
        }

        static void Error(string file, int line, string message)
        {
            Debug.LogError("Prefab " + file + ":" + (line + 1) + ": " + message);
        }

        static List<string> Tokens(string text)
        {
            var tokens = new List<string>();
            if (text.StartsWith("\""))
            {
                int end = text.IndexOf('"', 1);
                if (end < 0) end = text.Length;
                tokens.Add(text.Substring(1, end - 1));
                text = end + 1 < text.Length ? text.Substring(end + 1) : "";
            }
            tokens.AddRange(text.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
            return tokens;
        }

        /// <summary>A component class by simple (or full) name: UnityEngine first, then the other assemblies.</summary>
        internal static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out Type found)) return found;
            var assemblies = new List<Assembly> { typeof(Object).Assembly };
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null)
                foreach (AssemblyName an in entry.GetReferencedAssemblies())
                    try { Assembly.Load(an); } catch (Exception) { }
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies()) if (!assemblies.Contains(asm)) assemblies.Add(asm);
            foreach (Assembly asm in assemblies)
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
                if (found != null) break;
            }
            if (found != null) s_Types[name] = found;
            return found;
        }

        static bool Named(Type t, string name)
        {
            for (; t != null; t = t.BaseType) if (t.Name == name) return true;
            return false;
        }

        static void Apply(Assignment a, GameObject root)
        {
            object target = a.component == "GameObject" ? a.go
                : (object)a.go.m_Components.Find(c => c.GetType().Name == a.component) ?? a.go.m_Components.Find(c => Named(c.GetType(), a.component));
            if (target == null) throw new Exception("no component " + a.component + " on " + a.go.name);
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(a.member, All);
                if (f != null) { f.SetValue(target, Parse(a.value, f.FieldType, a.go, root)); return; }
                PropertyInfo p = t.GetProperty(a.member, All);
                if (p != null && p.CanWrite) { p.SetValue(target, Parse(a.value, p.PropertyType, a.go, root)); return; }
            }
            throw new Exception("no field or property " + a.member + " on " + a.component);
        }

        static object Parse(string s, Type type, GameObject owner, GameObject root)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return s.Replace("\\n", "\n");
            s = s.Trim();
            if (type.IsEnum) return Enum.Parse(type, s, true);
            if (type == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
            if (type.IsPrimitive) return Convert.ChangeType(s, type, inv);
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Color) || type == typeof(Rect))
            {
                string[] parts = s.Split(',');
                var v = new float[4];
                for (int i = 0; i < parts.Length && i < 4; i++) v[i] = float.Parse(parts[i].Trim(), inv);
                if (type == typeof(Vector2)) return new Vector2(v[0], v[1]);
                if (type == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
                if (type == typeof(Vector4)) return new Vector4(v[0], v[1], v[2], v[3]);
                if (type == typeof(Rect)) return new Rect(v[0], v[1], v[2], v[3]);
                return new Color(v[0], v[1], v[2], parts.Length > 3 ? v[3] : 1f);
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                if (s.Length > 0) foreach (string part in s.Split(',')) list.Add(Parse(part, item, owner, root));
                if (!type.IsArray) return list;
                Array array = Array.CreateInstance(item, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (s.Length == 0) return null;
                Transform t = s.StartsWith("/") ? root.m_Transform.Find(s.Substring(1)) : s == "." ? owner.m_Transform : owner.m_Transform.Find(s);
                if (t == null) throw new Exception("no object at " + s + " below " + owner.name);
                if (type == typeof(GameObject)) return t.m_GameObject;
                Component c = t.m_GameObject.GetComponent(type);
                if (c == null) throw new Exception("no " + type.Name + " on " + s);
                return c;
            }
            if (typeof(Object).IsAssignableFrom(type)) return s.Length == 0 ? null : Resources.Load(s, type);
            throw new Exception("cannot read a " + type.Name + " from the prefab text");
        }
    }
}
