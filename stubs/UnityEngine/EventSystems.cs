// Stand-in for the Unity engine (not Unity's code): UnityEngine.EventSystems — UIBehaviour, the pointer
// event data and handler interfaces, EventSystem, EventTrigger, and the dispatch the Player API uses.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components: declares the lifecycle hooks as protected virtual.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public int clickCount { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        /// <summary>True while the pointer (moved by the Player API) is on an active object.</summary>
        public bool IsPointerOverGameObject() { return Player.pointerOver != null && Player.pointerOver.activeInHierarchy; }

        protected override void OnEnable() { current = this; }
        protected override void OnDisable() { if (current == this) current = null; }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
        UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14,
        Submit = 15, Cancel = 16
    }

    /// <summary>Handles every pointer event (so it stops the search up the hierarchy, as in Unity) and runs
    /// the entries whose eventID matches.</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, IScrollHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        List<Entry> m_Delegates;
        public List<Entry> triggers { get { return m_Delegates ?? (m_Delegates = new List<Entry>()); } set { m_Delegates = value; } }

        void Run(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggers.ToArray()) if (e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { Run(EventTriggerType.PointerEnter, eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { Run(EventTriggerType.PointerExit, eventData); }
        public virtual void OnPointerDown(PointerEventData eventData) { Run(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Run(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Run(EventTriggerType.PointerClick, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { Run(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Run(EventTriggerType.Drag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { Run(EventTriggerType.EndDrag, eventData); }
        public virtual void OnDrop(PointerEventData eventData) { Run(EventTriggerType.Drop, eventData); }
        public virtual void OnScroll(PointerEventData eventData) { Run(EventTriggerType.Scroll, eventData); }
    }

    /// <summary>Event dispatch as Unity's EventSystem does it.</summary>
    internal static class Dispatch
    {
        static bool Handles<T>(Component c) where T : class
        {
            return c is T && (!(c is Behaviour b) || b.isActiveAndEnabled);
        }

        /// <summary>Calls the handler on every active, enabled component of that object; false if none.</summary>
        internal static bool Send<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null) return false;
            bool any = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!Handles<T>(c)) continue;
                any = true;
                Engine.Try(() => call(c as T));
            }
            return any;
        }

        /// <summary>The object itself or its nearest parent that handles T.</summary>
        internal static GameObject FindHandler<T>(GameObject go) where T : class
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.m_Parent)
                foreach (Component c in t.m_GameObject.m_Components) if (Handles<T>(c)) return t.m_GameObject;
            return null;
        }

        internal static GameObject Bubble<T>(GameObject go, Action<T> call) where T : class
        {
            GameObject handler = FindHandler<T>(go);
            Send(handler, call);
            return handler;
        }

        /// <summary>The object the pointer is over, for enter/exit.</summary>
        internal static GameObject hovered;

        internal static PointerEventData Data(GameObject target, PointerEventData.InputButton button)
        {
            return new PointerEventData(EventSystem.current) { button = button, pointerEnter = hovered, position = Player.ScreenPoint(target) };
        }

        /// <summary>Pointer-down to the nearest handler; the press goes to it, else to the nearest click handler.</summary>
        internal static void Press(GameObject target, PointerEventData e)
        {
            e.pointerPress = Bubble<IPointerDownHandler>(target, h => h.OnPointerDown(e)) ?? FindHandler<IPointerClickHandler>(target);
        }

        /// <summary>As Unity: exit to the old object and its parents up to the one both share, then enter to
        /// the new object and its parents up to that same one.</summary>
        internal static void Hover(GameObject target)
        {
            GameObject old = hovered;
            if (old == target) return;
            Transform common = old == null ? null : old.transform;
            while (common != null && !target.transform.IsChildOf(common)) common = common.m_Parent;
            PointerEventData e = Data(target, PointerEventData.InputButton.Left);
            if (old != null)
                for (Transform t = old.transform; t != null && t != common; t = t.m_Parent) Send<IPointerExitHandler>(t.m_GameObject, h => h.OnPointerExit(e));
            hovered = target;
            e.pointerEnter = target;
            for (Transform t = target.transform; t != null && t != common; t = t.m_Parent) Send<IPointerEnterHandler>(t.m_GameObject, h => h.OnPointerEnter(e));
        }

        /// <summary>The pointer leaves the object (or the hovered one below it) and all their parents.</summary>
        internal static void Leave(GameObject target)
        {
            GameObject from = hovered != null && hovered.transform.IsChildOf(target.transform) ? hovered : target;
            PointerEventData e = Data(from, PointerEventData.InputButton.Left);
            e.pointerEnter = from;
            for (Transform t = from.transform; t != null; t = t.m_Parent) Send<IPointerExitHandler>(t.m_GameObject, h => h.OnPointerExit(e));
            hovered = null;
        }
    }
}
