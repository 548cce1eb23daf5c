// Stand-in for the Unity engine: Behaviour, MonoBehaviour (coroutines, Invoke by name), ScriptableObject, yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy) mb.Call(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Call(string method)
        {
            MethodInfo m = Engine.FindMethod(GetType(), method);
            if (m == null) return;
            // Exceptions from the invoked method are not caught here; Wake and the enabled setter
            // call this without Guard, so a throwing Awake or OnEnable reaches the caller as a
            // TargetInvocationException, where Unity logs it.
            object result = m.Invoke(this, null);
            if (result is IEnumerator routine) StartCoroutine(routine);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            // On an inactive object this first Step marks the coroutine done and it is still
            // returned; Unity logs an error instead.
            Engine.Guard(c.Step);
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.FindMethod(GetType(), methodName).Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines) if (c.owner == this) c.done = true;
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

        public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => i.owner == this && i.method == methodName); }
    }

    public class ScriptableObject : Object { }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: stepped once per frame after Update while its owner is alive and active.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        private float resumeAt = float.MinValue;
        private object waitFor;
        private int lastFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>Runs the routine up to its next yield, unless it still waits or already ran this frame.</summary>
        internal void Step()
        {
            if (done) return;
            if (!owner || !owner.gameObject.activeInHierarchy) { done = true; return; }
            if (lastFrame == Engine.frameCount || Time.time < resumeAt) return;
            if (waitFor is Coroutine c && !c.done) return;
            if (waitFor is AsyncOperation op && !op.isDone) return;
            lastFrame = Engine.frameCount;
            waitFor = null;
            if (!routine.MoveNext()) { done = true; return; }
            object current = routine.Current;
            if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
            else if (current is IEnumerator nested) waitFor = owner.StartCoroutine(nested);
            else waitFor = current;
        }
    }
}
