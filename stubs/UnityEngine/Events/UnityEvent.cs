// Part of the stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>).
// Invoking an event calls its listeners in order; one that throws is logged and the rest still run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() => listeners.Clear();

        internal void Call(Action<Delegate> call)
        {
            foreach (var d in listeners.ToArray())
                try { call(d); }
                catch (Exception e) { Engine.LogException(e); }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() => Call(d => ((UnityAction)d)());
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) => Call(d => ((UnityAction<T0>)d)(arg0));
    }
}
