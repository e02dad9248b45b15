// Stand-in for the Unity engine's MonoBehaviour: life cycle messages, coroutines and Invoke by method name.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Host.behaviours.Add(this);
                Host.Send(this, "Awake");
                if (destroyed || !gameObject.activeInHierarchy) return;
            }
            if (enabled) Host.Send(this, "OnEnable");
        }

        internal void Deactivate(bool destroying)
        {
            if (awoken && enabled && gameObject.activeInHierarchy) Host.Send(this, "OnDisable");
            StopAllCoroutines();
            if (destroying) { CancelInvoke(); Host.behaviours.Remove(this); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                // This is logged as plain output here, unlike Unity, which logs it as an error.
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Advance();
            return co;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.Runs(routine)) co.Stop();
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine co in coroutines.ToArray()) co.Stop(); }

        public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Invocation(this, methodName, Time.time + time, -1f)); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.invokes.Add(new Host.Invocation(this, methodName, Time.time + time, repeatRate)); }
        public void CancelInvoke() { Host.invokes.RemoveAll(i => i.target == this); }
        public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.target == this && i.method == methodName); }

    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }
    public class WaitUntil : YieldInstruction { internal readonly Func<bool> predicate; public WaitUntil(Func<bool> predicate) { this.predicate = predicate; } }
    public class WaitWhile : YieldInstruction { internal readonly Func<bool> predicate; public WaitWhile(Func<bool> predicate) { this.predicate = predicate; } }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waiting;
        float resumeAt;
        int frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
        internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }
        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        internal bool Ready(bool endOfFrame)
        {
            if (done || owner.destroyed) return false;
            if (waiting is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || frame == Time.frameCount) return false;
            switch (waiting)
            {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case WaitUntil w: return w.predicate();
                case WaitWhile w: return !w.predicate();
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                // WaitForFixedUpdate also lands here, so it resumes after the next frame's Update,
                // unlike Unity, which resumes it right after the next FixedUpdate.
                default: return true;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Host.Report(e, owner, "coroutine"); Stop(); return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                waiting = current;
                frame = Time.frameCount;
                if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
        }
    }
}
