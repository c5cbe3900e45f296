// Stand-in for the Unity engine: Object.Instantiate, cloning a hierarchy and pointing inner references at the copy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject || !(original is GameObject || original is Component))
            {
                var o = (Object)Serializer.New(original.GetType());
                Serializer.Copy(original, o, x => x);
                o.name = original.name + "(Clone)";
                return o;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            List<Component> wake = new List<Component>();
            var outer = Engine.deferred;
            Engine.deferred = wake;
            GameObject root;
            try
            {
                root = CloneTree(srcGo, map, pairs);
                root.name = srcGo.name + "(Clone)";
                foreach (var (s, d) in pairs) Serializer.Copy(s, d, x => map.TryGetValue(x, out var m) ? m : x);
                if (parent != null) root.m_Transform.SetParent(parent, false);
                foreach (var (s, d) in pairs) if (!(d is Transform) && d.m_GameObject.activeInHierarchy) wake.Add(d);
            }
            finally { Engine.deferred = outer; }
            // While a scene is being built, the copies join the scene's Awake queue and wake only
            // after Instantiate returns; Unity runs Awake and OnEnable of an active copy before
            // Instantiate returns.
            if (outer != null) outer.AddRange(wake); else Engine.RunDeferred(wake);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var dst = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            dst.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = dst;
            CopyTransform(src.m_Transform, dst);
            map[src.m_Transform] = dst.m_Transform;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var d = (Component)Serializer.New(c.GetType());
                if (c is Behaviour b) ((Behaviour)d).SetEnabledRaw(b.enabled);
                dst.Attach(d);
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (var ch in src.m_Transform.m_Children)
            {
                var cd = CloneTree(ch.gameObject, map, pairs);
                Engine.roots.Remove(cd);
                cd.m_Transform.m_Parent = dst.m_Transform;
                dst.m_Transform.m_Children.Add(cd.m_Transform);
            }
            return dst;
        }

        static void CopyTransform(Transform s, GameObject dst)
        {
            if (s is RectTransform sr)
            {
                // Only the size carries over to the copied RectTransform here, while Unity copies
                // all of its fields, anchors and pivot among them.
                var r = Transform.MakeRect(dst);
                r.m_SizeDelta = sr.m_SizeDelta;
            }
            var t = dst.m_Transform;
            t.m_LocalPosition = s.m_LocalPosition; t.m_LocalRotation = s.m_LocalRotation; t.m_LocalScale = s.m_LocalScale;
        }
    }
}
