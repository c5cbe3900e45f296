// Stand-in for the Unity engine: the player loop inside (lifecycle messages, coroutines, Invoke, Destroy, scenes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> destroys = new List<Object>();
        internal static List<Component> deferred; // Awake queue while a scene is being built
        internal static int frameCount;
        internal static bool inStep, inFixed;
        static float fixedAccumulator;

        internal sealed class Invocation { public MonoBehaviour target; public string method; public float time, repeat; }

        // ---- message lookup (private too, through base classes) ----
        static readonly Dictionary<(Type, string, Type), MethodInfo> s_Methods = new Dictionary<(Type, string, Type), MethodInfo>();
        // With a value: a one-parameter method that takes it, else one without parameters; without: the reverse.
        internal static MethodInfo FindMethod(Type type, string name, Type argType)
        {
            var key = (type, name, argType);
            if (s_Methods.TryGetValue(key, out var found)) return found;
            MethodInfo none = null, fits = null, other = null;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0) none ??= m;
                    else if (ps.Length == 1 && argType != null && ps[0].ParameterType.IsAssignableFrom(argType)) fits ??= m;
                    else if (ps.Length == 1) other ??= m;
                }
            return s_Methods[key] = argType != null ? fits ?? none ?? other : none ?? other;
        }

        static object Invoke(MethodInfo m, object target, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                    args = new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static bool Call(Object o, string message, object arg = null)
        {
            var m = FindMethod(o.GetType(), message, arg?.GetType());
            if (m == null) return false;
            Invoke(m, o, arg);
            return true;
        }

        internal static bool Send(GameObject go, string method, object value)
        {
            if (go.m_Destroyed || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in go.m_Components.ToArray())
                if (!c.m_Destroyed && !(c is Transform)) any |= Call(c, method, value);
            return any;
        }

        // ---- lifecycle ----
        internal static void Wake(Component c)
        {
            if (deferred != null) { deferred.Add(c); return; }
            if (!c.m_Awoken) { c.m_Awoken = true; Call(c, "Awake"); }
            if (!c.m_Destroyed && c.m_GameObject.activeInHierarchy && c.IsEnabled && !c.m_Live) Enable(c);
        }
        internal static void Enable(Component c) { c.m_Live = true; Call(c, "OnEnable"); }
        internal static void Disable(Component c) { if (!c.m_Live) return; c.m_Live = false; Call(c, "OnDisable"); }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (active)
            {
                if (!go.activeInHierarchy) return;
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && go.activeInHierarchy && !(c is Transform)) Wake(c);
                foreach (var ch in go.m_Transform.m_Children.ToArray())
                    if (ch.gameObject.m_ActiveSelf && go.activeInHierarchy) ActiveChanged(ch.gameObject, true);
            }
            else
            {
                foreach (var c in go.m_Components.ToArray()) Disable(c);
                StopCoroutines(go);
                foreach (var ch in go.m_Transform.m_Children.ToArray())
                    if (ch.gameObject.m_ActiveSelf) ActiveChanged(ch.gameObject, false);
            }
        }

        internal static void RunDeferred(List<Component> list)
        {
            foreach (var c in list)
                if (!c.m_Destroyed && c.m_GameObject.activeInHierarchy) Wake(c);
        }

        // ---- destroy ----
        // As in Unity, the object goes at the end of the frame.
        internal static void Destroy(Object o)
        {
            if (o is null || o.m_Destroyed) return;
            destroys.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.m_Destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) ActiveChanged(go, false);
                SendDestroy(go);
                var p = go.m_Transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.m_Transform); else roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
            else if (o is Component c)
            {
                Disable(c);
                if (c.m_Awoken) Call(c, "OnDestroy");
                Forget(c);
                c.m_GameObject?.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else
            {
                // A ScriptableObject gets only OnDestroy here; Unity calls its OnDisable first.
                if (o is ScriptableObject) Call(o, "OnDestroy");
                o.m_Destroyed = true;
            }
        }
        static void SendDestroy(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) if (c.m_Awoken && !c.m_Destroyed) Call(c, "OnDestroy");
            foreach (var ch in go.m_Transform.m_Children.ToArray()) SendDestroy(ch.gameObject);
        }
        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (var c in go.m_Components) { Forget(c); c.m_Destroyed = true; }
            foreach (var ch in go.m_Transform.m_Children) MarkDestroyed(ch.gameObject);
        }
        static void Forget(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            invokes.RemoveAll(i => ReferenceEquals(i.target, mb));
            foreach (var co in coroutines) if (ReferenceEquals(co.m_Owner, mb)) co.m_Done = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = mb };
            co.m_Stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.m_Done = true; return; }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) co.m_Done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = y;
                co.m_YieldFrame = frameCount;
                if (y is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (frameCount <= co.m_YieldFrame) return false;
            switch (co.m_Wait)
            {
                case WaitForSeconds _: return Time.time >= co.m_WaitUntil;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                // Any other yielded value, null included, resumes after the Update of a later
                // frame; Unity resumes WaitForEndOfFrame at the end of the same frame and
                // WaitForFixedUpdate after the physics step.
                default: return true;
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (var co in coroutines) if (ReferenceEquals(co.m_Owner, mb) && match(co)) co.m_Done = true;
        }
        static void StopCoroutines(GameObject go)
        {
            foreach (var co in coroutines) if (ReferenceEquals(co.m_Owner.m_GameObject, go)) co.m_Done = true;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            if (FindMethod(mb.GetType(), method, null) == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called."); return; }
            invokes.Add(new Invocation { target = mb, method = method, time = Time.time + time, repeat = repeat });
        }

        // ---- frame ----
        internal static void Frame(float dt)
        {
            inStep = true;
            try
            {
                frameCount++;
                Time.Advance(dt);
                Input.BeginFrame();
                foreach (var c in components.ToArray())
                    if (!c.m_Started && c.m_Live && !c.m_Destroyed)
                    {
                        c.m_Started = true;
                        var m = FindMethod(c.GetType(), "Start", null);
                        if (m != null && Invoke(m, c, null) is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
                    }

                fixedAccumulator += Time.deltaTime;
                int steps = 0;
                inFixed = true;
                // A frame that would need more than 200 fixed steps drops the time left over,
                // while Unity instead caps each frame's time at Time.maximumDeltaTime, which
                // bounds the steps.
                while (fixedAccumulator >= Time.fixedDeltaTime && steps++ < 200)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Each("FixedUpdate");
                }
                if (fixedAccumulator >= Time.fixedDeltaTime) fixedAccumulator = 0;
                inFixed = false;

                foreach (var inv in invokes.ToArray())
                {
                    if (!invokes.Contains(inv) || inv.time > Time.time) continue;
                    if (inv.repeat > 0) inv.time += inv.repeat; else invokes.Remove(inv);
                    if (!inv.target.m_Destroyed) Call(inv.target, inv.method);
                }

                Each("Update");

                foreach (var co in coroutines.ToArray())
                    if (!co.m_Done && Ready(co)) Advance(co);
                coroutines.RemoveAll(co => co.m_Done);

                Each("LateUpdate");
                EndOfFrame();
            }
            finally { inStep = false; inFixed = false; }
        }

        static void Each(string message)
        {
            foreach (var c in components.ToArray())
            {
                if (!c.m_Live || !c.m_Started || c.m_Destroyed) continue;
                Call(c, message);
            }
        }

        internal static void EndOfFrame()
        {
            foreach (var d in destroys.ToArray()) { destroys.Remove(d); DestroyNow(d); }
            components.RemoveAll(c => c.m_Destroyed);
            SceneManagement.SceneManager.RunPending();
        }

        internal static void Clear()
        {
            foreach (var go in roots.ToArray()) MarkDestroyed(go);
            roots.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            deferred = null; frameCount = 0; fixedAccumulator = 0; inStep = inFixed = false;
        }
    }
}
