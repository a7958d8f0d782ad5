// Stand-in for the Unity engine (not Unity's code): the scene, the lifecycle of components (magic methods
// found by reflection), the frame loop, Destroy and Instantiate. Internal; the host drives it through Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    internal static partial class Engine
    {
        /// <summary>
        /// Each frame adds exactly this step to time, whatever real time passed; Unity adds the
        /// measured frame time instead.
        /// </summary>
        internal const float Step = 0.02f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
        internal static double time;
        internal static int frame;

        internal static void Clear()
        {
            roots.Clear(); behaviours.Clear(); s_DestroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
            time = 0; frame = 0;
        }

        // ---- magic methods ----

        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The most derived parameterless instance method of that name, any visibility.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(All))
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.ContainsGenericParameters) { found = m; break; }
            s_Methods[(type, name)] = found;
            return found;
        }

        internal static void Call(Behaviour target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return;
            object result = null;
            if (!Try(() => result = m.Invoke(target, null))) return;
            // Any magic method that returns an IEnumerator is run as a coroutine here, Awake and
            // Update included; Unity allows that only for Start and a few event methods.
            if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
        }

        internal static bool Try(Action action)
        {
            try { action(); return true; }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
                return false;
            }
        }

        // ---- lifecycle ----

        /// <summary>Brings a behaviour's Awake/OnEnable/OnDisable calls in line with its state.</summary>
        internal static void Sync(Behaviour b)
        {
            GameObject go = b.m_GameObject;
            if (b.m_Destroyed || go == null || go.m_Asset) return;
            bool active = go.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, "Awake");
                if (b.m_Destroyed) return;
                active = go.activeInHierarchy;
            }
            bool live = active && b.enabled;
            if (live && !b.m_Live) { b.m_Live = true; Call(b, "OnEnable"); }
            else if (!live && b.m_Live) { b.m_Live = false; Call(b, "OnDisable"); }
            if (!active && b is MonoBehaviour mb) StopCoroutines(mb);
        }

        /// <summary>Syncs every behaviour of the object and its descendants, parents first.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go.m_Asset || go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray()) if (c is Behaviour b) Sync(b);
            foreach (Transform t in go.m_Transform.m_Children.ToArray()) Refresh(t.m_GameObject);
        }

        static bool NeedsRect(Type type) { return typeof(UIBehaviour).IsAssignableFrom(type); }

        internal static Component AddComponent(GameObject go, Type type, bool live)
        {
            if (go.m_Destroyed) return null;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (req != null && !req.IsAbstract && go.GetComponent(req) == null) AddComponent(go, req, live);
            if (NeedsRect(type) || type == typeof(RectTransform)) go.MakeRect();
            if (typeof(Transform).IsAssignableFrom(type)) return go.m_Transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is Behaviour b && !go.m_Asset)
            {
                behaviours.Add(b);
                if (live) Sync(b);
            }
            return c;
        }

        // ---- the frame ----

        static bool Ready(Behaviour b) { return b.m_Live && !b.m_Destroyed; }

        internal static void RunFrame(Action input)
        {
            frame++;
            time += Step;
            Behaviour[] snap = behaviours.ToArray();
            foreach (Behaviour b in snap)
                if (Ready(b) && !b.m_Started) { b.m_Started = true; Call(b, "Start"); }
            // FixedUpdate runs exactly once per frame here; Unity runs it as many times as whole
            // fixed steps fit in the elapsed time, which may be none or several.
            foreach (Behaviour b in snap) if (Ready(b) && b.m_Started) Call(b, "FixedUpdate");
            if (input != null) Try(input);
            foreach (Behaviour b in snap) if (Ready(b) && b.m_Started) Call(b, "Update");
            RunCoroutines(false);
            RunInvokes();
            foreach (Behaviour b in snap) if (Ready(b) && b.m_Started) Call(b, "LateUpdate");
            RunCoroutines(true);
            RunDestroyQueue();
            behaviours.RemoveAll(b => b.m_Destroyed);
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, double>(obj, time + delay));
        }

        static void RunDestroyQueue()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = s_DestroyQueue.FindAll(e => e.Value <= time + 1e-6);
                if (due.Count == 0) return;
                s_DestroyQueue.RemoveAll(e => e.Value <= time + 1e-6);
                foreach (var e in due) if (!e.Key.m_Destroyed) DestroyNow(e.Key);
            }
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform t in go.m_Transform.m_Children) Collect(t.m_GameObject, list);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (go.m_Asset)
                {
                    Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                    return;
                }
                var all = new List<GameObject>();
                Collect(go, all);
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is Behaviour b && b.m_Live) { b.m_Live = false; Call(b, "OnDisable"); }
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is Behaviour b && b.m_Awoken) Call(b, "OnDestroy");
                Transform t = go.m_Transform;
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t); else roots.Remove(go);
                foreach (GameObject g in all)
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components) c.m_Destroyed = true;
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            }
            else if (obj is Component comp)
            {
                if (comp is Behaviour b)
                {
                    if (b.m_Live) { b.m_Live = false; Call(b, "OnDisable"); }
                    if (b.m_Awoken) Call(b, "OnDestroy");
                }
                comp.m_Destroyed = true;
                comp.m_GameObject.m_Components.Remove(comp);
            }
            else obj.m_Destroyed = true;
        }

        // ---- find ----

        internal static IEnumerable<GameObject> AllActive()
        {
            var stack = new List<GameObject>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Add(roots[i]);
            while (stack.Count > 0)
            {
                GameObject go = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                if (go.m_Destroyed || !go.m_ActiveSelf) continue;
                yield return go;
                var kids = go.m_Transform.m_Children;
                for (int i = kids.Count - 1; i >= 0; i--) stack.Add(kids[i].m_GameObject);
            }
        }

        /// <summary>GameObject.Find: a name, or a path "a/b" (a anywhere, then direct children); active only.</summary>
        internal static GameObject FindGameObject(string path)
        {
            bool rootOnly = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in AllActive())
            {
                if (go.name != parts[0]) continue;
                if (rootOnly && go.m_Transform.m_Parent != null) continue;
                Transform t = go.m_Transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                {
                    Transform next = null;
                    foreach (Transform c in t.m_Children) if (c.name == parts[i] && c.m_GameObject.m_ActiveSelf) { next = c; break; }
                    t = next;
                }
                if (t != null) return t.m_GameObject;
            }
            return null;
        }

        // ---- instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
            if (src == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(src, null, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            root.name = src.name + "(Clone)";
            root.m_Transform.m_LocalPosition = position ?? src.m_Transform.position;
            root.m_Transform.m_LocalEuler = (rotation ?? src.m_Transform.rotation).eulerAngles;
            var all = new List<GameObject>();
            Collect(root, all);
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components) if (c is Behaviour b) behaviours.Add(b);
            Refresh(root);
            return original is Component ? (Object)map[original] : root;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, false, src.m_Transform is RectTransform, parent);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.m_Transform, go.m_Transform));
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = go;
                go.m_Components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform t in src.m_Transform.m_Children) CopyTree(t.m_GameObject, go.m_Transform, map, pairs);
            return go;
        }

        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        static List<FieldInfo> CopiedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All))
                    if (!f.IsDefined(typeof(NoCopyAttribute), false) && !(f.IsInitOnly && !f.FieldType.IsValueType)) list.Add(f);
            return s_Fields[type] = list;
        }

        /// <summary>
        /// Copies every instance field of every level. References into the copied tree are re-pointed to
        /// the copy; lists and arrays get their own copy; other objects (events, dictionaries...) keep
        /// the fresh instance's own value when its constructor made one, else share the original's.
        /// </summary>
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            // Unlike Unity, whose Instantiate copies only serialized fields (public or marked
            // SerializeField), this copies private and non-serialized fields too. Where Unity
            // gives a serializable class field its own copy, this shares the original's object
            // unless the new instance's constructor already made one.
            foreach (FieldInfo f in CopiedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.GetValue(dst), map));
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            return v != null && map.TryGetValue(v, out object n) ? n : v;
        }

        static object CopyValue(object v, object fresh, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object) return Remap(v, map);
            if (v is Array a)
            {
                var c = (Array)a.Clone();
                if (a.Rank == 1) for (int i = 0; i < c.Length; i++) c.SetValue(Remap(c.GetValue(i), map), i);
                return c;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v) l.Add(Remap(item, map));
                return l;
            }
            return fresh ?? v;
        }
    }
}
