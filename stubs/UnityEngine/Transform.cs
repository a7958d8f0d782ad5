// Stand-in for the Unity engine (not Unity's code): Transform and RectTransform (hierarchy, sibling order,
// positions; rotation is kept as euler angles and ignored for positions), RectTransformUtility.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NoCopy] internal Transform m_Parent;
        [NoCopy] internal List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Vector3 m_LocalEuler;

        internal Transform() { }

        public bool hasChanged { get; set; } = true;

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }
        public IEnumerator GetEnumerator() { return new List<Transform>(m_Children).GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent) || ReferenceEquals(p, this)) return;
            Vector3 pos = position, scale = lossyScale, euler = eulerAngles;
            GameObject go = m_GameObject;
            if (m_Parent != null) m_Parent.m_Children.Remove(this); else Engine.roots.Remove(go);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this); else if (!go.m_Asset) Engine.roots.Add(go);
            if (worldPositionStays)
            {
                position = pos;
                localScale = p == null ? scale : Div(scale, p.lossyScale);
                eulerAngles = euler;
            }
            hasChanged = true;
            Engine.Refresh(go);
        }

        /// <summary>Direct children at each step of "a/b/c", inactive ones included.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.m_Children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string n) { return Find(n); }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null)
            {
                var roots = Engine.roots;
                if (!roots.Remove(m_GameObject)) return;
                roots.Insert(Mathf.Clamp(index, 0, roots.Count), m_GameObject);
                return;
            }
            var list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        internal bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.m_Parent) if (ReferenceEquals(t, p)) return true;
            return false;
        }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; hasChanged = true; } }
        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { localPosition = m_Parent == null ? value : Div(value - m_Parent.position, m_Parent.lossyScale); }
        }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; hasChanged = true; } }
        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }
        public Vector3 localEulerAngles { get { return m_LocalEuler; } set { m_LocalEuler = Wrap(value); hasChanged = true; } }
        public Vector3 eulerAngles
        {
            get { return m_Parent == null ? m_LocalEuler : Wrap(m_Parent.eulerAngles + m_LocalEuler); }
            set { localEulerAngles = m_Parent == null ? value : value - m_Parent.eulerAngles; }
        }
        public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } set { eulerAngles = value.eulerAngles; } }

        /// <summary>
        /// Adds the scaled axis to the local euler angles; Unity composes a quaternion turn about
        /// the local axis, so results agree only in simple cases such as turns about z from a
        /// rotation only about z.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) { localEulerAngles = m_LocalEuler + axis.normalized * angle; }

        public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }
        /// <summary>
        /// Returns the direction unchanged; Unity rotates it by the transform's rotation.
        /// </summary>
        public Vector3 TransformDirection(Vector3 d) { return d; }
        public Vector3 TransformVector(Vector3 v) { return Vector3.Scale(lossyScale, v); }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }
        static float Wrap(float a) { a %= 360f; return a < 0f ? a + 360f : a; }
        static Vector3 Wrap(Vector3 e) { return new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z)); }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        /// <summary>The same x,y as localPosition (one source of truth).</summary>
        public Vector2 anchoredPosition
        {
            // In Unity, anchoredPosition differs from localPosition whenever the anchor reference
            // point is not the parent's pivot; here the two are always equal.
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; hasChanged = true; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; hasChanged = true; } }
        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; hasChanged = true; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; hasChanged = true; } }

        Vector2 ParentSize
        {
            get
            {
                var p = m_Parent as RectTransform;
                return p != null ? p.rect.size : new Vector2(Screen.width, Screen.height);
            }
        }

        Vector2 Size { get { return m_SizeDelta + Vector2.Scale(m_AnchorMax - m_AnchorMin, ParentSize); } }

        public Rect rect
        {
            get
            {
                Vector2 s = Size;
                return new Rect(-m_Pivot.x * s.x, -m_Pivot.y * s.y, s.x, s.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 d = m_SizeDelta;
            d[i] = size - (m_AnchorMax - m_AnchorMin)[i] * ParentSize[i];
            sizeDelta = d;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera is ignored here; Unity takes x and y as they are only for a null camera and
        /// otherwise projects the point through the camera.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return new Vector2(worldPoint.x, worldPoint.y); }
    }
}
