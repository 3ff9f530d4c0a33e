// The host example: does the engine's part of starting the game. It builds scene "load" (and
// scene "main" when the game asks for it) from the root objects and components the code expects,
// runs frames, and reads the player's actions from standard input, one a line (public members
// only, as a scene binds them):
//   call [path:]Type.Method args...   what a scene button bound to that method does
//   set path:Type.member value        what typing or dragging does
//   wait seconds                      let game time pass
//   show [path]                       print every active Text under path (default: all)
// Debug.Log/LogError go to standard error. End of input quits the game (OnDestroy runs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>Game time the launch may take before the actions are read.</summary>
    private const float LaunchSeconds = 30;

    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        int seen = Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            try
            {
                Do(line);
            }
            catch (Exception ex)
            {
                Console.WriteLine("! " + (ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException.Message : ex.Message));
            }
            seen = PrintScenes(seen);
        }
        // End of input quits the game: as Unity does on quitting, the scene's objects are destroyed (OnDestroy runs).
        Engine.Reset();
    }

    /// <summary>Registers the scenes, loads "load" and runs the launch until another scene is asked for.</summary>
    public static int Start()
    {
        Engine.RegisterScene("load", BuildLoad);
        Engine.RegisterScene("main", MainScene.Build);
        Engine.Reset();
        Engine.LoadScene("load");
        for (float t = 0; t < LaunchSeconds && Engine.SceneRequests.Count == 0; t += Engine.FrameTime)
            Engine.RunFrames(1);
        Engine.RunFrames(1);
        return PrintScenes(0);
    }

    private static int PrintScenes(int seen)
    {
        for (; seen < Engine.SceneRequests.Count; seen++)
            Console.WriteLine("[scene " + Engine.SceneRequests[seen] + "]");
        return seen;
    }

    /// <summary>Scene "load": the kept object with LoadControl, AdsControl (its ads config asset) and the activation-code payment CodeControl.</summary>
    public static void BuildLoad()
    {
        var go = new GameObject("LoadControl");
        go.AddComponent<LoadControl>();
        var ads = go.AddComponent<AdsControl>();
        ads._data_config = Resources.Load<TextAsset>("AdsConfig");
        go.AddComponent<CodeControl>();
    }

    /// <summary>Runs one action line.</summary>
    public static void Do(string line)
    {
        string[] parts = line.Split(new[] { ' ' }, 2);
        string rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        switch (parts[0])
        {
            case "wait":
                Engine.RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "show":
                Show(rest);
                break;
            case "call":
                Call(rest);
                Engine.RunFrames(1);
                break;
            case "set":
                Set(rest);
                Engine.RunFrames(1);
                break;
            default:
                throw new ArgumentException("unknown action: " + parts[0]);
        }
    }

    private static void Call(string text)
    {
        string[] words = SplitTarget(text);
        string path;
        Type type;
        string member = Target(words[0], out path, out type);
        string[] args = words[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        MethodInfo m = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(x => x.Name == member && x.GetParameters().Length == args.Length);
        if (m == null)
            throw new ArgumentException("no method " + type.Name + "." + member + " with " + args.Length + " arguments");
        ParameterInfo[] ps = m.GetParameters();
        object[] values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
            values[i] = Convert(args[i], ps[i].ParameterType);
        object result = m.Invoke(m.IsStatic ? null : Find(path, type), values);
        if (m.ReturnType != typeof(void))
            Console.WriteLine("= " + result);
    }

    private static void Set(string text)
    {
        string[] words = SplitTarget(text);
        string path;
        Type type;
        string member = Target(words[0], out path, out type);
        string value = words[1];
        object target = Find(path, type);
        const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
        PropertyInfo p = type.GetProperty(member, flags);
        if (p != null && p.GetSetMethod() != null)
        {
            p.SetValue(target, Convert(value, p.PropertyType));
            return;
        }
        FieldInfo f = type.GetField(member, flags);
        if (f == null)
            throw new ArgumentException("no member " + type.Name + "." + member);
        f.SetValue(target, Convert(value, f.FieldType));
    }

    /// <summary>Splits "[path:]Type.member rest" after the target; the path (no dots) may hold spaces, as "Scroll View" does.</summary>
    private static string[] SplitTarget(string text)
    {
        int colon = text.IndexOf(':');
        int space = text.IndexOf(' ', colon >= 0 && text.LastIndexOf('.', colon) < 0 ? colon : 0);
        return space < 0 ? new[] { text, string.Empty } : new[] { text.Substring(0, space), text.Substring(space + 1) };
    }

    /// <summary>Splits "[path:]Type.member" into its parts.</summary>
    private static string Target(string text, out string path, out Type type)
    {
        int colon = text.LastIndexOf(':');
        path = colon < 0 ? null : text.Substring(0, colon);
        text = text.Substring(colon + 1);
        int dot = text.LastIndexOf('.');
        string name = text.Substring(0, dot);
        type = new[] { typeof(LoadControl).Assembly, typeof(GameObject).Assembly }
            .Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        if (type == null)
            throw new ArgumentException("no type " + name);
        return text.Substring(dot + 1);
    }

    /// <summary>The component of that type on the object at path, or the first one in the scene.</summary>
    private static object Find(string path, Type type)
    {
        if (path != null)
        {
            GameObject go = ObjectAt(path);
            if (type == typeof(GameObject))
                return go;
            return go.GetComponents().First(c => type.IsInstanceOfType(c));
        }
        foreach (GameObject root in Engine.Roots)
        {
            Component c = root.GetComponentsInChildren<Component>(true).FirstOrDefault(x => type.IsInstanceOfType(x));
            if (c != null)
                return c;
        }
        throw new ArgumentException("no " + type.Name + " in the scene");
    }

    private static GameObject ObjectAt(string path)
    {
        string[] names = path.Split(new[] { '/' }, 2);
        GameObject root = Engine.Roots.FirstOrDefault(r => r.name == names[0]);
        if (root == null)
            throw new ArgumentException("no object " + path);
        return names.Length == 1 ? root : root.transform.Find(names[1]).gameObject;
    }

    private static Component[] GetComponents(this GameObject go)
    {
        return go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go).ToArray();
    }

    private static object Convert(string text, Type type)
    {
        if (type == typeof(string))
            return text;
        if (type.IsEnum)
            return Enum.Parse(type, text);
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    private static void Show(string path)
    {
        IEnumerable<GameObject> roots = string.IsNullOrEmpty(path) ? Engine.Roots : new[] { ObjectAt(path) };
        foreach (GameObject root in roots)
        {
            foreach (Text t in root.GetComponentsInChildren<Text>(false))
                Console.WriteLine(PathOf(t.transform) + ": " + t.text);
        }
    }

    private static string PathOf(Transform t)
    {
        string path = t.gameObject.name;
        for (Transform p = t.parent; p != null; p = p.parent)
            path = p.gameObject.name + "/" + path;
        return path;
    }
}
