// Part of the stand-in for the Unity engine: MonoBehaviour (coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, on, started;   // Awake called, OnEnable in effect, Start called

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value != null);
            if (m.info == null || !typeof(IEnumerator).IsAssignableFrom(m.info.ReturnType))
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            if (!CanStart()) return null;
            return Engine.Call(this, m, value) is IEnumerator e ? Begin(e, methodName) : null;
        }

        bool CanStart()
        {
            if (go != null && go.activeInHierarchy) return true;
            Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
            return false;
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!CanStart()) return null;
            var co = new Coroutine { owner = this, method = methodName };
            co.stack.Push(routine);
            Engine.Step(co);
            if (!co.done) Engine.coroutines.Add(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(string methodName) { foreach (var c in Engine.coroutines) if (c.owner == (object)this && c.method == methodName) c.done = true; }
        public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (c.owner == (object)this) c.done = true; }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });
        public void CancelInvoke() { foreach (var i in Engine.invokes) if (i.owner == (object)this) i.cancelled = true; }
        public void CancelInvoke(string methodName) { foreach (var i in Engine.invokes) if (i.owner == (object)this && i.method == methodName) i.cancelled = true; }

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;       // what the innermost routine yielded
        internal int frame;         // frame of that yield
        internal float until;       // WaitForSeconds end on the clock
        internal bool done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Run as a nested routine: it waits a frame at a time while keepWaiting.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// This is always true here because nothing loads in the background; Unity's isDone stays
        /// false until the load finishes.
        /// </summary>
        public bool isDone => true;
    }
}
