// The start's scene kit: makes scene objects by path, fills their serialized fields as the inspector would
// (a child named after each field, blank placeholder art), and loads the plain data files of src/Data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class SceneKit
{
    /// <summary>The scene's root objects by name.</summary>
    public static readonly Dictionary<string, GameObject> roots = new Dictionary<string, GameObject>();
    /// <summary>The data assets (instruments, rhythms, ...) by key, for data fields that name one.</summary>
    public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
    // Game types simple enough to be made for an empty field, like the engine's own components.
    static readonly Type[] leaves = { typeof(FText), typeof(UI_Avatar), typeof(UIBadge) };
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static string DataFolder => Path.Combine(AppContext.BaseDirectory, "Data");

    /// <summary>Finds or makes the object at path ("Canvas/Windows/ShopWindow"); objects under Canvas are UI (RectTransform).
    /// Made while a scene builds, whose Awakes the engine holds back until the build has set every field.</summary>
    public static GameObject Go(string path)
    {
        var parts = path.Split('/');
        if (!roots.TryGetValue(parts[0], out var go))
            roots[parts[0]] = go = parts[0] == "Canvas" ? new GameObject(parts[0], typeof(RectTransform)) : new GameObject(parts[0]);
        foreach (var part in parts.Skip(1))
        {
            var t = go.transform.Find(part);
            if (t == null)
            {
                t = (parts[0] == "Canvas" ? new GameObject(part, typeof(RectTransform)) : new GameObject(part)).transform;
                t.SetParent(go.transform, false);
            }
            go = t.gameObject;
        }
        return go;
    }

    public static T Add<T>(string path, Action<T> init = null) where T : Component => (T)Add(path, typeof(T), c => init?.Invoke((T)c));

    /// <summary>Gives the object at path a component of type t (or takes the one it has), lets init set fields,
    /// then fills the game's still empty serialized fields.</summary>
    public static Component Add(string path, Type t, Action<Component> init = null)
    {
        var go = Go(path);
        if (t == typeof(Button) && go.GetComponent<Image>() == null) go.AddComponent<Image>();
        if (t == typeof(FText) && go.GetComponent<Text>() == null) go.AddComponent<Text>();
        var c = go.GetComponent(t) ?? go.AddComponent(t);
        init?.Invoke(c);
        if (t.Assembly == typeof(GameManager).Assembly) Auto(c, path);
        return c;
    }

    // The serialized fields of a component or data object: public or [SerializeField], not static, readonly or [NonSerialized].
    static IEnumerable<FieldInfo> Fields(Type t)
    {
        for (; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            foreach (var f in t.GetFields(All))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && !f.IsDefined(typeof(HideInInspector)))
                    yield return f;
    }

    // An empty object field gets a child named after it (a GameObject, Transform or UI/engine component), or blank art.
    static void Auto(Component c, string path)
    {
        foreach (var f in Fields(c.GetType()))
        {
            var t = f.FieldType;
            if (!typeof(Object).IsAssignableFrom(t) || typeof(ScriptableObject).IsAssignableFrom(t) || (f.GetValue(c) is Object o && o)) continue;
            string p = path + "/" + f.Name;
            object v = t == typeof(GameObject) ? Go(p)
                : t == typeof(Transform) ? Go(p).transform
                : t == typeof(RectTransform) ? Go(p).AddComponent<RectTransform>()
                : typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (t.Namespace?.StartsWith("UnityEngine") == true || leaves.Contains(t)) ? Add(p, t)
                : Art(t, f.Name);
            if (v != null) f.SetValue(c, v);
        }
    }

    /// <summary>Blank art named after what it stands for: "name" or, for a clip, "name@seconds" (default 1 s).
    /// A data type (instrument, rhythm, ...) is looked up by its key instead.</summary>
    public static Object Art(Type t, string s)
    {
        if (s == null) return null;
        if (typeof(ScriptableObject).IsAssignableFrom(t)) return assets.TryGetValue(s, out var a) ? a : throw new Exception("no data item " + s);
        var at = s.Split('@');
        Object o = t == typeof(Sprite) ? Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f))
            : t == typeof(AudioClip) ? AudioClip.Create(at[0], (int)(44100 * (at.Length > 1 ? float.Parse(at[1], CultureInfo.InvariantCulture) : 1f)), 1, 44100, false)
            : t == typeof(Material) || t == typeof(AudioMixer) || t == typeof(AudioMixerGroup) ? (Object)Activator.CreateInstance(t)
            : null;
        if (o) o.name = at[0];
        return o;
    }

    /// <summary>Loads every Data/Scene/*.json (by file name): { "object path": { "Component": { "field": value } } }.</summary>
    public static void LoadData()
    {
        foreach (var file in Directory.GetFiles(Path.Combine(DataFolder, "Scene"), "*.json").OrderBy(f => f, StringComparer.Ordinal))
            foreach (var obj in JObject.Parse(File.ReadAllText(file)).Properties())
                foreach (var comp in ((JObject)obj.Value).Properties())
                    Fill(Go(obj.Name).GetComponent(comp.Name) ?? throw new Exception(file + ": no " + comp.Name + " on " + obj.Name), (JObject)comp.Value);
    }

    /// <summary>Sets the named fields of target from JSON, as the inspector holds them.</summary>
    public static void Fill(object target, JObject data)
    {
        foreach (var p in data.Properties())
        {
            var f = Fields(target.GetType()).FirstOrDefault(x => x.Name == p.Name) ?? throw new Exception(target.GetType().Name + " has no field " + p.Name);
            f.SetValue(target, Value(p.Value, f.FieldType, f.GetValue(target)));
        }
    }

    static object Value(JToken j, Type t, object current)
    {
        if (t == typeof(AnimationCurve)) return new AnimationCurve(j.Select(k => new Keyframe((float)k[0], (float)k[1])).ToArray());
        if (t == typeof(Vector2)) return new Vector2((float)j[0], (float)j[1]);
        if (t == typeof(Vector3)) return new Vector3((float)j[0], (float)j[1], (float)j[2]);
        if (t == typeof(Color))
        {
            var h = ((string)j).TrimStart('#') + "FF";
            Func<int, float> c = i => int.Parse(h.Substring(i, 2), NumberStyles.HexNumber) / 255f;
            return new Color(c(0), c(2), c(4), c(6));
        }
        if (typeof(ScriptableObject).IsAssignableFrom(t) && j is JObject jo)
        {
            var so = ScriptableObject.CreateInstance(t);
            Fill(so, jo);
            so.name = (string)jo["key"] ?? t.Name;
            if (so is DataTypeBase d) assets[d.key] = so;
            return so;
        }
        if (typeof(Object).IsAssignableFrom(t)) return Art(t, (string)j);
        if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
            foreach (var x in j) list.Add(Value(x, et, null));
            if (!t.IsArray) return list;
            var a = Array.CreateInstance(et, list.Count);
            list.CopyTo(a, 0);
            return a;
        }
        if (j is JObject o && !t.IsPrimitive)
        {
            var v = current ?? Activator.CreateInstance(t, true);
            Fill(v, o);
            return v;
        }
        return j.ToObject(t);
    }

    /// <summary>The object at path from the scene's roots; a part "name[i]" is the i-th child so named (clones are "#").</summary>
    public static GameObject Find(string path)
    {
        var parts = path.Split('/');
        var go = roots.TryGetValue(parts[0], out var r) && r ? r : throw new Exception("no root " + parts[0]);
        foreach (var part in parts.Skip(1))
        {
            int b = part.EndsWith("]") ? part.LastIndexOf('[') : -1;
            string name = b > 0 ? part.Substring(0, b) : part;
            int i = b > 0 ? int.Parse(part.Substring(b + 1, part.Length - b - 2)) : 0;
            go = go.transform.Cast<Transform>().Where(x => x.name == name).Skip(i).FirstOrDefault()?.gameObject
                ?? throw new Exception("no object " + part + " in " + go.name);
        }
        return go;
    }
}
