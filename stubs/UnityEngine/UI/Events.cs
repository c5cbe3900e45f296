// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent with runtime listeners and persistent calls.
// A persistent call (target object + method name, as set in the inspector) is serialized, so Instantiate
// points it at the clone's own object; listeners added in code are runtime-only and are not cloned.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;

        // Calls the target's method named methodName: with the event's argument if it takes one, else without.
        internal void Invoke(object[] args)
        {
            if (target == null) return;
            for (var t = target.GetType(); t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0) { Call(m, null); return; }
                    if (ps.Length == 1 && args.Length == 1 && (args[0] == null || ps[0].ParameterType.IsInstanceOfType(args[0]))) { Call(m, args); return; }
                }
            Debug.LogError("UnityEvent: " + target.GetType().Name + " has no method " + methodName);
        }

        void Call(MethodInfo m, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    /// <summary>A field type only: nothing adds to or invokes one.</summary>
    [Serializable]
    public class UnityEvent { }

    [Serializable]
    public class UnityEvent<T0>
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<UnityAction<T0>> m_Calls;
        List<UnityAction<T0>> calls => m_Calls ??= new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        /// <summary>Adds a call like one set in the inspector; the method may take the value or nothing.</summary>
        public void AddPersistentListener(Object target, string methodName) => m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });

        public void Invoke(T0 arg0)
        {
            foreach (var p in m_PersistentCalls.ToArray()) p.Invoke(new object[] { arg0 });
            foreach (var c in calls.ToArray()) c(arg0);
        }
    }
}
