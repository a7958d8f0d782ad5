// Stand-in for the Unity engine (not Unity's code): Player, the host's API (not part of Unity's). It runs
// frames of simulated time, turns commands into Input and pointer events, finds command targets and prints
// the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>Set by Application.Quit(); Run stops early while it is set.</summary>
        public static bool quit;

        internal static GameObject pointerOver;   // what EventSystem.IsPointerOverGameObject looks at
        static GameObject s_LastClick;
        static int s_ClickCount;

        public static void RunFrame() { Frame(null, null); }

        /// <summary>Runs frames until that much simulated time has passed (or quit is set).</summary>
        public static void Run(float seconds)
        {
            s_LastClick = null;
            double end = Engine.time + seconds - 1e-6;
            while (!quit && Engine.time < end) RunFrame();
        }

        // Input is set for the frame, the events are sent between FixedUpdate and Update.
        static void Frame(Action input, Action events)
        {
            input?.Invoke();
            try { Engine.RunFrame(events); }
            finally { Input.EndFrame(); }
        }

        static void Mouse(int button, bool down, bool up)
        {
            Input.mouseDown[button] = down; Input.mouseUp[button] = up;
        }

        internal static Vector3 ScreenPoint(GameObject go) { Vector3 p = go.transform.position; return new Vector3(p.x, p.y, 0); }

        /// <summary>The topmost active object with that name ("a/b/c": then b below a, c below b, at any depth).</summary>
        public static GameObject Find(string nameOrPath)
        {
            List<GameObject> all = FindAll(nameOrPath);
            return all.Count > 0 ? all[0] : null;
        }

        /// <summary>The object a command names: the topmost of that name; but while the pointer is on one of them,
        /// `exit` takes that one and `enter` the next below it (after the last, the topmost again), so that each
        /// of several objects sharing a name is reached, as a mouse reaches each.</summary>
        public static GameObject Target(string command, string nameOrPath)
        {
            List<GameObject> all = FindAll(nameOrPath);
            int i = all.IndexOf(Dispatch.hovered);
            if (i >= 0 && command == "enter") return all[(i + 1) % all.Count];
            if (i >= 0 && command == "exit") return all[i];
            return all.Count > 0 ? all[0] : null;
        }

        /// <summary>Every active object with that name (with a path: below the topmost of its parents), topmost first.</summary>
        static List<GameObject> FindAll(string nameOrPath)
        {
            var found = new List<GameObject>();
            foreach (string part in nameOrPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var next = new List<GameObject>();
                if (found.Count == 0)
                    for (int i = Engine.roots.Count - 1; i >= 0; i--) Collect(Engine.roots[i], part, true, next);
                else Collect(found[0], part, false, next);
                if (next.Count == 0) return next;
                found = next;
            }
            return found;
        }

        // Later siblings are drawn over earlier ones and children over their parent, so they come first.
        static void Collect(GameObject go, string name, bool includeSelf, List<GameObject> into)
        {
            if (!go.activeSelf || go.m_Destroyed) return;
            var kids = go.transform.m_Children;
            for (int i = kids.Count - 1; i >= 0; i--) Collect(kids[i].m_GameObject, name, true, into);
            if (includeSelf && go.name == name) into.Add(go);
        }

        /// <summary>Left or right click: pointer-down in one frame, pointer-up and click in the next.</summary>
        public static void Click(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            s_ClickCount = ReferenceEquals(s_LastClick, target) ? s_ClickCount + 1 : 1;
            s_LastClick = target;
            MoveTo(target);
            int b = (int)button;
            PointerEventData e = Dispatch.Data(target, button);
            e.clickCount = s_ClickCount;
            Frame(() => { Input.mousePosition = e.position; Mouse(b, true, false); }, () => Dispatch.Press(target, e));
            Frame(() => Mouse(b, false, true), () =>
            {
                Dispatch.Bubble<IPointerUpHandler>(target, h => h.OnPointerUp(e));
                Dispatch.Bubble<IPointerClickHandler>(target, h => h.OnPointerClick(e));
            });
        }

        /// <summary>A button is pressed where the pointer is: first it moves onto the object, unless it is there.</summary>
        static void MoveTo(GameObject target)
        {
            if (Dispatch.hovered != target) Enter(target);
        }

        /// <summary>The pointer moves onto the object: exit for what it leaves, enter for what it enters.</summary>
        public static void Enter(GameObject target)
        {
            pointerOver = target;
            Frame(() => Input.mousePosition = ScreenPoint(target), () => Dispatch.Hover(target));
        }

        /// <summary>The pointer leaves the object (and its parents).</summary>
        public static void Exit(GameObject target)
        {
            pointerOver = null;
            Frame(null, () => Dispatch.Leave(target));
        }

        /// <summary>Left button down on the object, one frame.</summary>
        public static void Down(GameObject target)
        {
            MoveTo(target);
            PointerEventData e = Dispatch.Data(target, PointerEventData.InputButton.Left);
            Frame(() => { Input.mousePosition = e.position; Mouse(0, true, false); }, () => Dispatch.Press(target, e));
        }

        /// <summary>Left button up on the object, one frame.</summary>
        public static void Up(GameObject target)
        {
            PointerEventData e = Dispatch.Data(target, PointerEventData.InputButton.Left);
            Frame(() => { Input.mousePosition = e.position; Mouse(0, false, true); },
                () => Dispatch.Bubble<IPointerUpHandler>(target, h => h.OnPointerUp(e)));
        }

        /// <summary>Hover and down on from; begin-drag and drag half way; hover and drag at to; then up, drop on to,
        /// end-drag (events in Unity's order, the drag events going to from's nearest drag handler).</summary>
        public static void Drag(GameObject from, GameObject to)
        {
            pointerOver = to;
            PointerEventData e = Dispatch.Data(from, PointerEventData.InputButton.Left);
            Vector2 a = ScreenPoint(from), b = ScreenPoint(to), mid = (a + b) / 2f;
            e.pointerDrag = Dispatch.FindHandler<IDragHandler>(from);
            Frame(() => { Input.mousePosition = a; Mouse(0, true, false); }, () => { Dispatch.Hover(from); Dispatch.Press(from, e); });
            Frame(() => { Input.mousePosition = mid; Mouse(0, false, false); }, () =>
            {
                e.position = mid; e.delta = mid - a; e.dragging = true;
                Dispatch.Send<IBeginDragHandler>(e.pointerDrag, h => h.OnBeginDrag(e));
                Dispatch.Send<IDragHandler>(e.pointerDrag, h => h.OnDrag(e));
            });
            Frame(() => { Input.mousePosition = b; Mouse(0, false, false); }, () =>
            {
                e.position = b; e.delta = b - mid;
                Dispatch.Hover(to);
                Dispatch.Send<IDragHandler>(e.pointerDrag, h => h.OnDrag(e));
            });
            Frame(() => Mouse(0, false, true), () =>
            {
                e.delta = Vector2.zero;
                Dispatch.Send<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
                Dispatch.Bubble<IDropHandler>(to, h => h.OnDrop(e));
                Dispatch.Send<IEndDragHandler>(e.pointerDrag, h => h.OnEndDrag(e));
                e.dragging = false;
            });
        }

        /// <summary>The handle of the slider on the object (or its nearest parent) is dragged to value, in one frame:
        /// the slider takes it, clamped, and fires onValueChanged.</summary>
        public static void Slide(GameObject target, float value)
        {
            pointerOver = target;
            Slider slider = Dispatch.FindHandler<Slider>(target)?.GetComponent<Slider>();
            Frame(null, () => { if (slider != null && slider.interactable) slider.value = value; });
        }

        /// <summary>GetKeyDown in one frame, GetKeyUp in the next; GetKey in both.</summary>
        public static void Key(KeyCode key)
        {
            Frame(() => { Input.keysDown.Add(key); Input.keysHeld.Add(key); }, null);
            Frame(() => { Input.keysUp.Add(key); Input.keysHeld.Add(key); }, null);
        }

        /// <summary>The stand-in renderer: every active object under root, one a line, two spaces a level, with
        /// the cursor's texture after the root's name, each enabled Text's text in quotes, each enabled Image's
        /// sprite name in brackets, each enabled Toggle's state as (on) or (off) and each enabled Slider's value in
        /// parentheses.</summary>
        public static string Show(GameObject root)
        {
            var sb = new StringBuilder();
            if (root != null) Show(root, 0, sb);
            return sb.ToString();
        }

        static void Show(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeSelf) return;
            sb.Append(' ', depth * 2).Append(go.name);
            if (depth == 0 && Cursor.texture != null) sb.Append(" cursor [").Append(Cursor.texture.name).Append(']');
            foreach (Component c in go.m_Components)
            {
                if (c is Text t && t.enabled) sb.Append(" \"").Append(t.text.Replace("\r", "").Replace("\n", "\\n")).Append('"');
                else if (c is Image i && i.enabled) sb.Append(" [").Append(i.sprite != null ? i.sprite.name : "").Append(']');
                else if (c is Toggle g && g.enabled) sb.Append(g.isOn ? " (on)" : " (off)");
                else if (c is Slider s && s.enabled) sb.Append(" (").Append(s.value.ToString("0.##", CultureInfo.InvariantCulture)).Append(')');
            }
            sb.Append('\n');
            foreach (Transform child in go.transform.m_Children) Show(child.m_GameObject, depth + 1, sb);
        }

        /// <summary>For tests: destroys the whole scene at once and puts time, input, Resources, PlayerPrefs,
        /// Random and quit back to the start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Engine.roots.ToArray()) Engine.DestroyNow(go);
            Engine.Clear();
            Resources.Clear();
            Input.Clear();
            PlayerPrefs.Reload();
            Random.Reseed();
            Screen.Reset();
            Cursor.texture = null;
            EventSystem.current = null;
            Dispatch.hovered = null;
            pointerOver = s_LastClick = null;
            s_ClickCount = 0;
            quit = false;
        }
    }
}
