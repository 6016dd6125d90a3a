// Part of the Unity engine stand-in: coroutines, yield instructions and Invoke, run by the frame loop on the simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double resumeAt;
        internal int yieldFrame;
        internal bool done;
        internal List<Coroutine> waiters;
    }

    internal static partial class Runtime
    {
        static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("Coroutine couldn't be started: the routine is null."); return null; }
            if (owner.destroyed || owner.go.asset || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        // Runs the routine to its next yield and records what it waits for; a nested routine or a finished one
        // continues at once.
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                object current;
                try
                {
                    if (!c.routine.MoveNext()) { Finish(c); return; }
                    current = c.routine.Current;
                }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.done) return;
                if (current is IEnumerator nested) current = StartCoroutine(c.owner, nested);
                c.wait = current;
                c.yieldFrame = Time.frameCount;
                if (current is Coroutine inner)
                {
                    if (inner.done) continue;
                    (inner.waiters ?? (inner.waiters = new List<Coroutine>())).Add(c);
                }
                else if (current is WaitForSeconds w) c.resumeAt = Time.now + w.seconds;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            if (c.waiters == null) return;
            foreach (var w in c.waiters)
                if (!w.done && w.wait == c && Alive(w)) Advance(w);
        }

        static bool Alive(Coroutine c) { return !c.owner.destroyed && c.owner.go.activeInHierarchy; }

        // Resumes the coroutines whose wait is over: yield null and WaitForSeconds in a later frame, WWW and
        // AsyncOperation once done; WaitForEndOfFrame in the end-of-frame pass.
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!Alive(c)) { c.done = true; continue; }
                if ((c.wait is WaitForEndOfFrame) != endOfFrame || c.wait is Coroutine) continue;
                if (!endOfFrame && c.yieldFrame >= Time.frameCount) continue;
                bool ready = true;
                if (c.wait is WaitForSeconds) ready = Time.now >= c.resumeAt - 1e-9;
                else if (c.wait is WWW www) ready = www.WaitDone();
                else if (c.wait is AsyncOperation op) ready = op.isDone;
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines)
                if (c.owner == owner && which(c)) c.done = true;
        }

        // ---- Invoke -----------------------------------------------------------------------------------------------

        sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string name;
            internal double at;
            internal float repeat;
            internal bool done;
        }
        static readonly List<Invocation> invokes = new List<Invocation>();

        internal static void Invoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, name = name, at = Time.now + time, repeat = repeat });
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.done) continue;
                if (i.owner.destroyed) { i.done = true; continue; }
                if (Time.now < i.at - 1e-9) continue;
                var m = FindMethod(i.owner.GetType(), i.name, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                if (i.repeat > 0 && m != null) i.at += i.repeat;
                else i.done = true;
                Call(i.owner, m);
            }
            invokes.RemoveAll(i => i.done);
        }
    }
}
