// Stand-in for the Unity engine (UnityEngine.Object, ScriptableObject, TextAsset): identity, null when destroyed, Instantiate, Destroy.
using System;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        [NonSerialized] readonly int m_Id = ++s_NextId;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        public int GetInstanceID() => m_Id;
        public override string ToString() => name + " (" + GetType().Name + ")";
        public override int GetHashCode() => m_Id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;

        static bool IsNull(Object o) => o is null || o.m_Destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent);

        public static void Destroy(Object obj) => Engine.Destroy(obj);
        /// <summary>
        /// Marks the root of whatever hierarchy the target sits in, unlike Unity, which applies
        /// DontDestroyOnLoad only to root objects and logs a warning for a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type t)
        {
            var so = (ScriptableObject)Activator.CreateInstance(t, true);
            Serializer.Fill(so);
            Engine.Call(so, "Awake");
            Engine.Call(so, "OnEnable");
            return so;
        }
    }

    public class TextAsset : Object
    {
        [SerializeField] string m_Text = "";
        public TextAsset() { }
        public TextAsset(string text) { m_Text = text ?? ""; }
        public string text => m_Text;
    }
}
