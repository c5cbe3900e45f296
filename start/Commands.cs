// The start's typed commands, the host's input: read from standard input on a background thread and run one
// per frame on the frame-loop thread (EngineHost.onFrame). Also writes toasts and opened windows/pages to the log.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    public const string Help = @"commands:
  call <object path> <method> [args]  run a public method of a component on that object (what a button or event
                                      does); with a field or property name instead, print its value
  touch <x> <y>  |  release            press / move finger 0 at screen pixels (0,0 = bottom left), lift it
  key <KeyCode>                       press a key for one frame (e.g. key Escape)
  away <seconds>                      leave the app for that long and come back (focus lost, no frames, focus back)
  type <object path> <text>           set an InputField's text (or a Slider/Scrollbar value, a Toggle on/off)
  show <object path>                  print whether it is active, and the texts under it
  list <object path>                  print its children
  wait <seconds>  |  quit  |  help
paths start at a root (Canvas, Org, Managers, Scene); 'name[i]' picks the i-th child of that name (clones are '#');
quote a path or an argument that has spaces. Commands run one a frame, once the App scene has started.";

    public static readonly ConcurrentQueue<string> queue = new ConcurrentQueue<string>();
    static DateTime waitUntil;
    static readonly HashSet<int> toastsSeen = new HashSet<int>();
    static GameObject started;
    static OrgRecordManager keysHooked;
    static readonly HashSet<int> keysDown = new HashSet<int>();
    static readonly Dictionary<Component, bool> shown = new Dictionary<Component, bool>();

    static void Log(string s) => EngineHost.log(s);

    /// <summary>Reads standard input into the queue until it ends.</summary>
    public static void ReadInput()
    {
        for (string line; (line = Console.ReadLine()) != null;) queue.Enqueue(line);
    }

    /// <summary>Runs on the loop thread each frame: logs what appeared, then runs the next command unless waiting.</summary>
    public static void Frame()
    {
        // Commands wait for the App scene (the splash loads it after 2 s) to have started, and for a running wait.
        if (!SceneKit.roots.TryGetValue("Canvas", out var canvas) || !canvas) return;
        if (canvas != started) { started = canvas; return; }
        Watch(canvas);
        if (DateTime.Now < waitUntil || !queue.TryDequeue(out var line)) return;
        try { Run(line); }
        // An error in the game's own code shows in full; the command's own refusal is one plain line.
        catch (TargetInvocationException e) { Log("! " + line + ": " + e.InnerException); }
        catch (Exception e) { Log("! " + line + ": " + e.Message); }
    }

    // Toasts as they show, windows and pages as they open or close, keys as they go down and up.
    static void Watch(GameObject canvas)
    {
        if (OrgRecordManager.P && OrgRecordManager.P != keysHooked)
        {
            keysHooked = OrgRecordManager.P;
            keysHooked.onKeyDown += m =>
            {
                keysDown.Add(m);
                var k = OrgManager.MidiIdToOrgKey(m);
                var profile = OrgManager.instance.currentProfile;
                Log("[key down] midi " + m + (k ? " " + k.transform.parent.name + "/" + k.name : "") + (k && profile ? " sample " + profile.keys[k.keyId - 1]._audioFileName : ""));
            };
            keysHooked.onKeyUp += m => { if (keysDown.Remove(m)) Log("[key up] midi " + m); };
        }
        foreach (var t in canvas.GetComponentsInChildren<ToastItem>())
            if (toastsSeen.Add(t.GetInstanceID())) Log("[toast] " + t.textUi.text);
        foreach (var c in canvas.GetComponentsInChildren<Window>(true).Cast<Component>().Concat(canvas.GetComponentsInChildren<Page>(true)))
        {
            bool now = c.gameObject.activeSelf;
            if (shown.TryGetValue(c, out var was) ? was != now : now) Log((now ? "[open] " : "[closed] ") + PathOf(c.transform));
            shown[c] = now;
        }
    }

    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    /// <summary>Runs one typed command.</summary>
    public static void Run(string line)
    {
        var m = Regex.Match(line.Trim(), "^(\\S+)(?:\\s+(\"[^\"]*\"|\\S+))?(?:\\s+(.*))?$");
        if (!m.Success) return;
        string cmd = m.Groups[1].Value.ToLowerInvariant(), path = m.Groups[2].Value.Trim('"'), rest = m.Groups[3].Success ? m.Groups[3].Value.Trim() : null;
        switch (cmd)
        {
            case "call":
                var args = Regex.Matches(rest ?? "", "\"[^\"]*\"|\\S+").Select(x => x.Value.Trim('"')).ToArray();
                Call(SceneKit.Find(path), args.FirstOrDefault() ?? throw new Exception("call <path> <method> [args]"), args.Skip(1).ToArray());
                break;
            case "touch": EngineHost.Touch(new Vector2(F(path), F(rest))); break;
            case "release": EngineHost.Release(); break;
            case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), path, true)); break;
            case "away":
                EngineHost.ApplicationFocus(false);
                Thread.Sleep(TimeSpan.FromSeconds(F(path)));
                EngineHost.ApplicationFocus(true);
                break;
            case "type": Type(SceneKit.Find(path), rest?.Trim('"') ?? ""); break;
            case "show": Show(SceneKit.Find(path)); break;
            case "list":
                foreach (Transform c in SceneKit.Find(path).transform) Log("  " + c.name + (c.gameObject.activeSelf ? "" : " (inactive)"));
                break;
            case "wait": waitUntil = DateTime.Now.AddSeconds(F(path)); break;
            case "quit": Application.Quit(); break;
            case "help": Log(Help); break;
            default: Log("unknown command: " + line + "\n" + Help); break;
        }
    }

    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Invokes the first public instance method so named that takes the given arguments (the rest
    /// defaulted), on one of the object's components or the GameObject itself, as a button or event can; not a
    /// property setter, nor OnBought, which only a paid purchase calls. A returned coroutine is started on that
    /// component. Prints what it returns. Several words may also be one text argument.</summary>
    static void Call(GameObject go, string name, string[] given)
    {
        if (TryCall(go, name, given) || given.Length > 1 && TryCall(go, name, new[] { string.Join(" ", given) })) return;
        // No such method: with no arguments, print a field or property so named.
        foreach (var c in given.Length > 0 ? new Component[0] : go.GetComponents<Component>())
        {
            var f = c.GetType().GetField(name, Any);
            var p = c.GetType().GetProperty(name, Any);
            if (f != null || p != null) { Log("= " + (f != null ? f.GetValue(c) : p.GetValue(c))); return; }
        }
        throw new Exception(go.name + " has no method " + name + " that a button or event can run with " + given.Length + " argument(s)");
    }

    static bool TryCall(GameObject go, string name, string[] given)
    {
        int n = given.Length;
        foreach (var target in go.GetComponents<Component>().Cast<object>().Append(go))
            foreach (var mi in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                var ps = mi.GetParameters();
                if (mi.Name != name || mi.IsSpecialName || name == "OnBought" || ps.Length < n || ps.Skip(n).Any(p => !p.HasDefaultValue)) continue;
                var args = ps.Select((p, i) => i < n ? Convert(given[i], p.ParameterType) : p.DefaultValue).ToArray();
                var r = mi.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
                else if (mi.ReturnType != typeof(void)) Log("= " + r);
                return true;
            }
        return false;
    }

    static object Convert(string s, System.Type t) =>
        t.IsEnum ? Enum.Parse(t, s, true) : System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);

    static void Type(GameObject go, string text)
    {
        if (go.GetComponent<InputField>() is InputField f) f.text = text;
        else if (go.GetComponent<Slider>() is Slider s) s.value = F(text);
        else if (go.GetComponent<Scrollbar>() is Scrollbar b) b.value = F(text);
        else if (go.GetComponent<Toggle>() is Toggle g) g.isOn = bool.Parse(text);
        else throw new Exception(go.name + " takes no typing");
    }

    // The object's state and every Text / InputField under it whose objects are switched on below it.
    static void Show(GameObject go)
    {
        Log(PathOf(go.transform) + (go.activeInHierarchy ? " (active" : go.activeSelf ? " (inactive parent" : " (inactive") + ", at " + go.transform.position + ")");
        foreach (var c in go.GetComponentsInChildren<Component>(true))
        {
            string text = c is Text t ? t.text : c is InputField i ? "[input] " + i.text : c is Scrollbar b ? "[value] " + b.value
                : c is Slider s ? "[value] " + s.value : c is Toggle g ? "[on] " + g.isOn : null;
            if (string.IsNullOrEmpty(text) || !On(c.transform, go.transform)) continue;
            Log("  " + Rel(c.transform, go.transform) + ": " + text);
        }
    }

    static bool On(Transform t, Transform top) => t == top || (t.gameObject.activeSelf && On(t.parent, top));

    // Path below top, with [i] where siblings share the name.
    static string Rel(Transform t, Transform top)
    {
        if (t == top) return ".";
        var same = t.parent.Cast<Transform>().Where(x => x.name == t.name).ToList();
        string part = same.Count > 1 ? t.name + "[" + same.IndexOf(t) + "]" : t.name;
        return t.parent == top ? part : Rel(t.parent, top) + "/" + part;
    }
}
