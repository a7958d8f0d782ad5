// Stand-in for the Unity engine (not Unity's code): Camera, Canvas, SpriteRenderer and Animator keep state
// only; there is no screen here. Animation turns its object as its clips say.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>The Camera on the first active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllActive())
                    if (go.tag == "MainCamera") { Camera c = go.GetComponent<Camera>(); if (c != null) return c; }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour { }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>
    /// Unity keeps clips as assets; here a prefab line lists them as "name:angle:seconds", each
    /// turning the object's local y angle from where it is to angle over that time.
    /// </summary>
    public sealed class Animation : Behaviour
    {
        public System.Collections.Generic.List<string> clips = new System.Collections.Generic.List<string>();
        float m_From, m_To, m_Length, m_Time = -1f;

        public bool isPlaying { get { return m_Time >= 0f; } }

        public bool Play(string animation)
        {
            foreach (string clip in clips)
            {
                string[] part = clip.Split(':');
                if (part[0] != animation) continue;
                m_From = transform.localEulerAngles.y;
                m_To = float.Parse(part[1], System.Globalization.CultureInfo.InvariantCulture);
                m_Length = float.Parse(part[2], System.Globalization.CultureInfo.InvariantCulture);
                m_Time = 0f;
                return true;
            }
            return false;
        }

        public void Stop() { m_Time = -1f; }

        void Update()
        {
            if (m_Time < 0f) return;
            m_Time += Time.deltaTime;
            Vector3 e = transform.localEulerAngles;
            e.y = m_Time >= m_Length ? m_To : m_From + (m_To - m_From) * m_Time / m_Length;
            transform.localEulerAngles = e;
            if (m_Time >= m_Length) m_Time = -1f;
        }
    }

    public sealed class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
    }
}
