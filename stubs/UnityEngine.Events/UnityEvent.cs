// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent(s). Persistent calls (wired as in a scene,
// see UnityEditor.Events.UnityEventTools) are serialized, so Instantiate copies them with their targets remapped;
// listeners added with AddListener are runtime-only and are not copied, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    internal class PersistentCall
    {
        public object target;        // a UnityEngine.Object: remapped by Instantiate
        public MethodInfo method;
        public object[] arguments;   // null: the event's own arguments
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();
        // Runtime listeners live outside the serialized state, so a clone starts without them.
        static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> runtimeCalls = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();
        List<Delegate> Runtime => runtimeCalls.GetOrCreateValue(this);

        protected void AddCall(Delegate call) { if (call != null) Runtime.Add(call); }
        protected void RemoveCall(Delegate call) => Runtime.RemoveAll(d => d.Equals(call));
        public void RemoveAllListeners() => Runtime.Clear();

        internal void AddPersistent(Delegate call, object[] arguments) =>
            persistentCalls.Add(new PersistentCall { target = call.Target, method = call.Method, arguments = arguments });

        static bool Alive(object target) => !(target is Object o) || o != null;

        /// <summary>Persistent calls first, then runtime listeners; a call whose target Object is destroyed is skipped.</summary>
        protected void InvokeCalls(object[] args, Action<Delegate> invokeRuntime)
        {
            foreach (var p in persistentCalls.ToList())
            {
                if (p.target != null && !Alive(p.target)) continue;
                var ps = p.method.GetParameters();
                object[] a = ps.Length == 0 ? null : p.arguments ?? args;
                try { p.method.Invoke(p.target, a); }
                catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
            }
            foreach (var d in Runtime.ToList())
                if (Alive(d.Target)) invokeRuntime(d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() => InvokeCalls(Array.Empty<object>(), d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) => InvokeCalls(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
    }
}
