// Stand-in for the Unity engine: the serializer's rules, used to fill null fields of new components and to copy them in Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        static bool IsEngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(object) || t == typeof(ValueType);

        // Public or [SerializeField] instance fields, not [NonSerialized], readonly or const, whose type the serializer handles.
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    list.Add(f);
                }
            return s_Fields[type] = list.ToArray();
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsCustom(t);
        }
        static bool IsSerializableElement(Type t) => !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t);
        // A [Serializable] class or struct of the game or the engine (not a .NET library type, delegate or abstract class).
        static bool IsCustom(Type t) => t.IsSerializable && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)
            && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");

        // Fill null serialized fields: "" strings, empty arrays and lists, new [Serializable] class instances (recursively).
        internal static void Fill(object target, int depth = 0)
        {
            // Recursion stops beyond depth 7 here, while Unity's serializer has a depth limit of
            // 10.
            if (depth > 7) return;
            foreach (var f in Fields(target.GetType()))
            {
                var ft = f.FieldType;
                if (typeof(Object).IsAssignableFrom(ft)) continue;
                var v = f.GetValue(target);
                if (v == null)
                {
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (!ft.IsValueType) v = New(ft);
                    if (v == null) continue;
                    if (!ft.IsValueType && !ft.IsArray && ft != typeof(string) && !(v is IList)) Fill(v, depth + 1);
                    f.SetValue(target, v);
                }
                else if (IsCustom(ft) && !ft.IsValueType) Fill(v, depth + 1);
            }
        }

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }

        // Copy serialized fields from src to dst; Object references go through remap, plain data is deep-copied.
        internal static void Copy(object src, object dst, Func<Object, Object> remap)
        {
            foreach (var f in Fields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, remap, 0));
        }

        static object CopyValue(object v, Type ft, Func<Object, Object> remap, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return remap(o);
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (depth > 7) return v;
            if (v is Array a)
            {
                var et = t.GetElementType();
                var r = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), et, remap, depth + 1), i);
                return r;
            }
            if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.GetGenericArguments()[0];
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in l) r.Add(CopyValue(e, et, remap, depth + 1));
                return r;
            }
            if (!IsCustom(t)) return v;
            var copy = t.IsValueType ? s_Clone.Invoke(v, null) : New(t);
            foreach (var f in Fields(t)) f.SetValue(copy, CopyValue(f.GetValue(v), f.FieldType, remap, depth + 1));
            return copy;
        }
        static readonly MethodInfo s_Clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
    }
}
