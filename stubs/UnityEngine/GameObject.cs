// Stand-in for the Unity engine (not Unity's code): GameObject, Component and Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NoCopy] internal Transform m_Transform;
        [NoCopy] internal readonly List<Component> m_Components = new List<Component>();
        [NoCopy] internal bool m_ActiveSelf = true;
        /// <summary>True for prefab assets loaded by Resources: outside the scene, never live.</summary>
        [NoCopy] internal bool m_Asset;

        string m_Tag = "Untagged";
        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
        /// the Tag Manager.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false, null) { }

        internal GameObject(string name, bool asset, bool rect, Transform parent)
        {
            this.name = name;
            m_Asset = asset;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (parent != null) { m_Transform.m_Parent = parent; parent.m_Children.Add(m_Transform); }
            else if (!asset) Engine.roots.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_Asset || m_Destroyed || !m_ActiveSelf) return false;
                Transform p = m_Transform.m_Parent;
                return p == null || p.m_GameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            // As Unity's raycast, the pointer no longer hovers what is hidden: shown again, it is entered anew.
            if (!value && EventSystems.Dispatch.hovered != null && EventSystems.Dispatch.hovered.transform.IsChildOf(m_Transform)) EventSystems.Dispatch.hovered = null;
            Engine.Refresh(this);
        }

        /// <summary>Replaces the Transform with a RectTransform in place (for UI components).</summary>
        internal void MakeRect()
        {
            Transform old = m_Transform;
            if (old is RectTransform) return;
            var rt = new RectTransform();
            rt.m_GameObject = this;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_LocalEuler = old.m_LocalEuler;
            rt.hasChanged = old.hasChanged;
            rt.m_Parent = old.m_Parent;
            rt.m_Children = old.m_Children;
            foreach (Transform c in rt.m_Children) c.m_Parent = rt;
            if (rt.m_Parent != null) rt.m_Parent.m_Children[rt.m_Parent.m_Children.IndexOf(old)] = rt;
            m_Components[m_Components.IndexOf(old)] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components) if (c is T t) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        // Unity searches only active objects unless told otherwise; a prefab asset counts its own
        // active flags.
        bool Searchable() { return m_Asset ? m_ActiveSelf : activeInHierarchy; }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !Searchable()) return default(T);
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform c in m_Transform.m_Children)
            {
                found = c.m_GameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !Searchable()) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform c in m_Transform.m_Children) c.m_GameObject.CollectInChildren(list, includeInactive);
        }

        public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T), true); }
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType, true); }

        public static GameObject Find(string name) { return Engine.FindGameObject(name); }
        /// <summary>The first active object with that tag, or null.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag gives null in this stub, unlike Unity, which throws for a tag that
            // is not defined.
            foreach (GameObject go in Engine.AllActive()) if (go.tag == tag) return go;
            return null;
        }
    }

    public class Component : Object
    {
        [NoCopy] internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.m_Transform; } }
        internal override string GetName() { return m_GameObject.name; }
        internal override void SetName(string value) { m_GameObject.name = value; }
        /// <summary>
        /// Setting it takes any string, as the GameObject tag here does; in Unity an undefined tag
        /// throws.
        /// </summary>
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        // Lifecycle state: Awake called, Start called, OnEnable called (and not yet OnDisable).
        [NoCopy] internal bool m_Awoken, m_Started, m_Live;
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; Engine.Sync(this); }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }
}
