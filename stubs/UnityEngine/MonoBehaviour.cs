// Stand-in for the Unity engine (not Unity's code): MonoBehaviour with coroutines and Invoke, and the yield
// instructions. Coroutines and invokes are run by the frame loop in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Only StartCoroutine taking an IEnumerator, Invoke, InvokeRepeating and CancelInvoke exist in
    /// this stub, unlike Unity's MonoBehaviour, which also has StopCoroutine, StopAllCoroutines,
    /// IsInvoking and the overloads that take a method name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done, m_EndOfFrame;
        internal int m_ResumeFrame;
        internal double m_ResumeTime = -1;
        internal Coroutine m_WaitFor;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    internal static partial class Engine
    {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();

        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public double time;
            public float rate;
            public bool cancelled;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            coroutines.Add(c);
            StepCoroutine(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.m_Owner, owner)) c.m_Done = true;
        }

        /// <summary>Runs the coroutine up to its next yield that waits.</summary>
        static void StepCoroutine(Coroutine c)
        {
            c.m_WaitFor = null; c.m_ResumeTime = -1; c.m_EndOfFrame = false; c.m_ResumeFrame = 0;
            while (c.m_Stack.Count > 0 && !c.m_Done)
            {
                IEnumerator e = c.m_Stack.Peek();
                bool more = false;
                if (!Try(() => more = e.MoveNext())) { c.m_Done = true; return; }
                if (c.m_Done) return;
                if (!more) { c.m_Stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                if (y is Coroutine other) { if (other.m_Done) continue; c.m_WaitFor = other; return; }
                if (y is WaitForSeconds w) { c.m_ResumeTime = time + w.m_Seconds; return; }
                if (y is WaitForEndOfFrame) { c.m_EndOfFrame = true; return; }
                // A yielded WWW lets the coroutine go on at once in this stub, unlike Unity, which
                // resumes it only when the download has finished.
                if (y is WWW) continue;
                c.m_ResumeFrame = frame + 1;
                return;
            }
            if (c.m_Done) return;
            c.m_Done = true;
            // Whoever waits on this coroutine goes on at once.
            foreach (Coroutine w in coroutines.ToArray())
                if (w.m_WaitFor == c && !w.m_Done) StepCoroutine(w);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed) { c.m_Done = true; continue; }
                bool ready;
                if (endOfFrame) ready = c.m_EndOfFrame;
                else if (c.m_EndOfFrame) ready = false;
                else if (c.m_WaitFor != null) ready = c.m_WaitFor.m_Done;
                else if (c.m_ResumeTime >= 0) ready = time >= c.m_ResumeTime - 1e-6;
                else ready = frame >= c.m_ResumeFrame;
                if (ready) StepCoroutine(c);
            }
            coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float delay, float rate)
        {
            invokes.Add(new Invocation { owner = owner, name = name, time = time + delay, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (Invocation i in invokes)
                if (ReferenceEquals(i.owner, owner) && (name == null || i.name == name)) i.cancelled = true;
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.cancelled) continue;
                if (i.owner.m_Destroyed) { i.cancelled = true; continue; }
                if (time + 1e-6 < i.time) continue;
                if (i.rate < 0) i.cancelled = true;
                else i.time += i.rate;
                MethodInfo m = FindMethod(i.owner.GetType(), i.name);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                    i.cancelled = true;
                    continue;
                }
                Try(() => m.Invoke(i.owner, null));
            }
            invokes.RemoveAll(i => i.cancelled);
        }
    }
}
