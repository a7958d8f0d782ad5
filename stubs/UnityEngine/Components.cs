// Stand-in for the Unity engine (not Unity's code): Camera, Canvas, SpriteRenderer, Animation and Animator keep
// state only; there is no screen here.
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

    /// <summary>No clips play here: Play says yes, nothing is ever playing.</summary>
    public sealed class Animation : Behaviour
    {
        public bool isPlaying { get { return false; } }
        public bool Play(string animation) { return true; }
        public void Stop() { }
    }

    public sealed class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
    }
}
