// Plays the Unity player's part: the scene table (host/Scenes/<scene>.json, in the object description format of
// stubs/UnityEngine/Core/ObjectDescription.cs), the player loop, and typed commands standing in for a player's clicks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game without a player window. Boot installs the scene hooks and loads the first scene.
/// Execute turns one text line into a command. Call, Set and print all reach objects through
/// Resolve, which uses reflection. The static last holds the most recent Call result, which a later
/// "$" argument reuses.
/// </summary>
public class GameHost
{
    // The build's scene list, in build-index order; the first is loaded at start.
    public static readonly string[] Scenes = { "start", "untro", "01-1", "kangoball2", "proto" };
    /// <summary>
    /// Resolved against the executable's base directory, so the scene JSON files must sit in a
    /// Scenes folder beside the built program.
    /// </summary>
    public static string ScenesFolder = Path.Combine(AppContext.BaseDirectory, "Scenes");
    /// <summary>
    /// Program's read loop stops once this becomes true, whether the quit command or other code set
    /// the flag.
    /// </summary>
    public bool Quit { get { return EngineLoop.QuitRequested; } }
    /// <summary>
    /// Invoke returns null for void methods, so after calling one, last is null and a "$" argument
    /// passes null.
    /// </summary>
    static object last;

    public void Boot()
    {
        // The scene hooks are installed after the reset and before the first load, which is given
        // only a scene name.
        EngineLoop.Reset();
        // The game's physics setting (its project's gravity): KangooControl sets the same -25 for the runner's world.
        Physics.gravity = new Vector3(0, -25, 0);
        // Loading the game assembly by name puts it in the AppDomain, so FindType's GetAssemblies
        // scan can see the game's types.
        Assembly.Load("Assembly-CSharp");
        EngineLoop.SceneBuilder = BuildScene;
        EngineLoop.SceneIndex = name => Array.IndexOf(Scenes, name);
        EngineLoop.LoadSceneNow(Scenes[0]);
        // Runs at most 60 * 30 = 1800 frames while the first scene is still current. This gives a
        // start scene that moves on by itself time to do so. Boot then continues anyway and runs
        // one more second.
        for (int i = 0; i < 60 * 30 && EngineLoop.CurrentScene == Scenes[0]; i++) EngineLoop.Frame();
        EngineLoop.RunSeconds(1f);
        Console.WriteLine("Scene: " + EngineLoop.CurrentScene);
    }

    // A scene is host/Scenes/<scene>.json plus any <scene>.<part>.json beside it, built together.
    static bool BuildScene(string name)
    {
        // The exact <scene>.json comes first, then part files sorted by name. For "01-1",
        // 01-1.json precedes 01-1.a.json and 01-1.b.json. A scene made only of part files still
        // counts as found.
        var files = Directory.GetFiles(ScenesFolder, name + ".json").Concat(Directory.GetFiles(ScenesFolder, name + ".*.json").OrderBy(f => f)).ToList();
        // False tells the caller that no file exists for this name.
        if (files.Count == 0) return false;
        // Each file must hold a top-level JSON array. Their elements are flattened into one array,
        // so every part is built in a single ObjectDescription.BuildScene call.
        var objects = files.SelectMany(f => Newtonsoft.Json.Linq.JArray.Parse(File.ReadAllText(f)));
        ObjectDescription.BuildScene(new Newtonsoft.Json.Linq.JArray(objects).ToString());
        return true;
    }

    /// <summary>
    /// The first word is the command, matched case-insensitively. Missing arguments, parse errors
    /// and reflection failures are all caught below, so one bad line prints "Command failed" and
    /// the session goes on.
    /// </summary>
    public void Execute(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with # are ignored.
        if (line.Length == 0 || line.StartsWith("#")) return;
        var words = Split(line);
        string cmd = words[0].ToLowerInvariant();
        var args = words.Skip(1).ToArray();
        try
        {
            switch (cmd)
            {
                // Stops early if a frame requests quit.
                case "frames": for (int i = 0, n = int.Parse(args[0]); i < n && !Quit; i++) EngineLoop.Frame(); break;
                case "seconds": case "wait": EngineLoop.RunSeconds(Float(args[0])); break;
                case "call": Call(args[0], args.Skip(1).ToArray()); break;
                // The value words are rejoined with single spaces, so `set A.b x  y` sets "x y".
                // Quoting keeps the original spacing.
                case "set": Set(args[0], string.Join(" ", args.Skip(1))); break;
                case "print": Console.WriteLine(args[0] + " = " + Show(Resolve(args[0]))); break;
                case "press": UnityEngine.Input.Press(args[0]); break;
                case "release": UnityEngine.Input.Release(args[0]); break;
                // Holds the key for one frame, then runs one more frame after the release.
                case "tap": UnityEngine.Input.Press(args[0]); EngineLoop.Frame(); UnityEngine.Input.Release(args[0]); EngineLoop.Frame(); break;
                case "mouse": UnityEngine.Input.mousePosition = new Vector3(Float(args[0]), Float(args[1]), 0); break;
                case "axis": UnityEngine.Input.SetAxis(args[0], Float(args[1])); break;
                // CurrentScene is printed after one frame, so the output shows which scene is
                // current by then.
                case "scene": EngineLoop.LoadScene(args[0]); EngineLoop.Frame(); Console.WriteLine("Scene: " + EngineLoop.CurrentScene); break;
                case "find": Find(args[0]); break;
                // Show prints "null" when the object has no Text component.
                case "text": Console.WriteLine(args[0] + " = " + Show(ScenePath(args[0]).GetComponent<Text>())); break;
                case "quit": EngineLoop.QuitRequested = true; break;
                default: Console.WriteLine("Unknown command: " + cmd + " (frames, seconds, call, set, print, text, press, release, tap, mouse, axis, scene, find, quit)"); break;
            }
        }
        catch (Exception ex)
        {
            // Reflection wraps an exception thrown inside an invoked method in
            // TargetInvocationException. Unwrapping it shows the real error.
            var inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
            Console.WriteLine("Command failed: " + inner.GetType().Name + ": " + inner.Message);
        }
    }

    /// <summary>
    /// Splitting on double quotes puts every odd-indexed chunk inside quotes. Those chunks are kept
    /// whole, and the others are split on spaces and tabs. `set A.b "x y" z` gives [set, A.b, x y,
    /// z]. An unclosed quote keeps the rest of the line as one word.
    /// </summary>
    static string[] Split(string line)
    {
        var parts = new List<string>();
        foreach (var chunk in line.Split('"').Select((s, i) => new { s, quoted = i % 2 == 1 }))
            if (chunk.quoted) parts.Add(chunk.s);
            else parts.AddRange(chunk.s.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
        return parts.ToArray();
    }
    /// <summary>
    /// The invariant culture makes "1.5" parse the same whatever the machine's locale.
    /// </summary>
    static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // "Type" is the live instance of a game or engine type (the active one first), or the type itself for static members.
    static Type FindType(string name)
    {
        var t = ObjectDescription.FindType(name);
        if (t != null) return t;
        // The game's and the stand-ins' types before the framework's (Random is UnityEngine.Random).
        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a.GetName().Name == "Assembly-CSharp" || a.GetName().Name == "Stubs" ? 0 : 1))
        {
            t = asm.GetTypes().FirstOrDefault(x => x.Name == name);
            if (t != null) return t;
        }
        throw new ArgumentException("No type " + name);
    }
    /// <summary>
    /// Returns null for types outside UnityEngine.Object, so Resolve falls back to the Type and
    /// static members. Otherwise an active instance is preferred, then any instance from
    /// Resources.FindObjectsOfTypeAll, and null if there is none.
    /// </summary>
    static object Instance(Type type)
    {
        if (!typeof(UnityEngine.Object).IsAssignableFrom(type)) return null;
        var active = UnityEngine.Object.FindObjectOfType(type);
        if (active != null) return active;
        return Resources.FindObjectsOfTypeAll(type).FirstOrDefault();
    }

    /// <summary>
    /// The target is split at its last dot into an owner path and a method name. A target without a
    /// dot makes Substring throw, and Execute reports the failure.
    /// </summary>
    static void Call(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        var ownerPath = target.Substring(0, dot);
        string method = target.Substring(dot + 1);
        object owner = Resolve(ownerPath);
        Type type = owner as Type ?? owner.GetType();
        // A Type owner only gets static methods. A live object gets both instance and static
        // methods.
        var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | (owner is Type ? 0 : BindingFlags.Instance);
        // The overload is picked by name and argument count only. The first one found is used,
        // whatever its parameter types.
        var m = type.GetMethods(flags).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length)
                ?? throw new ArgumentException(type.Name + " has no method " + method + " with " + args.Length + " arguments");
        var values = m.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray();
        var result = m.Invoke(owner is Type ? null : owner, values);
        last = result;
        // Calling an iterator method only creates the enumerator. An IEnumerator from a
        // MonoBehaviour is therefore started as a coroutine on it, not printed. Void methods print
        // nothing.
        if (result is IEnumerator routine && owner is MonoBehaviour mb) mb.StartCoroutine(routine);
        else if (m.ReturnType != typeof(void)) Console.WriteLine(target + " -> " + Show(result));
        // Each call is followed by one frame, so its effects are visible to the next command.
        EngineLoop.Frame();
    }

    /// <summary>
    /// "$" is checked before any type test, so it yields the last call result even for a string
    /// parameter.
    /// </summary>
    static object Parse(string s, Type type)
    {
        if (s == "$") return last;
        if (type == typeof(string)) return s;
        // Enum.Parse is case-sensitive here and also accepts a numeric string.
        if (type.IsEnum) return Enum.Parse(type, s);
        if (type == typeof(bool)) return bool.Parse(s);
        // Written as "x,y,z" with no spaces, for example "1,2.5,0". Fewer than three numbers
        // throws.
        if (type == typeof(Vector3)) { var v = s.Split(',').Select(Float).ToArray(); return new Vector3(v[0], v[1], v[2]); }
        if (type == typeof(GameObject)) return ScenePath(s);
        // Gives null when the object lacks the component.
        if (typeof(Component).IsAssignableFrom(type)) return ScenePath(s).GetComponent(type);
        return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
    }

    // Resolves "Type.member.member..." to a value; "Type" alone is the live instance (or the type, for statics).
    static object Resolve(string path)
    {
        var parts = path.Split('.');
        var type = FindType(parts[0]);
        object value = Instance(type);
        if (parts.Length == 1) return value ?? (object)type;
        object current = value;
        Type currentType = type;
        for (int i = 1; i < parts.Length; i++)
        {
            current = GetMember(current, currentType, parts[i]);
            // Later segments are looked up on the value's runtime type, not the declared type.
            currentType = current?.GetType();
            if (current == null && i < parts.Length - 1) throw new NullReferenceException(string.Join(".", parts.Take(i + 1)) + " is null");
        }
        return current;
    }
    /// <summary>
    /// Walks from the type up through its base types, checking only the members each level
    /// declares. Without the walk, private fields of base classes would not be found. The most
    /// derived match wins, and fields beat properties at the same level.
    /// </summary>
    static MemberInfo Member(Type type, string name)
    {
        for (var t = type; t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
            if (f != null) return f;
            var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
            if (p != null) return p;
        }
        throw new ArgumentException(type.Name + " has no member " + name);
    }
    /// <summary>
    /// A numeric segment indexes a list, as in "TaskManager2.currentTaskList.0". For a dictionary,
    /// the segment is compared with each key's ToString, such as an enum key's name. With no
    /// matching key, the segment falls through to the dictionary's own members, such as Count.
    /// </summary>
    static object GetMember(object owner, Type type, string name)
    {
        if (int.TryParse(name, out int index) && owner is IList list) return list[index];
        if (owner is IDictionary dict)
        {
            foreach (DictionaryEntry e in dict) if (e.Key.ToString() == name) return e.Value;
        }
        var m = Member(type, name);
        return m is FieldInfo f ? f.GetValue(owner) : ((PropertyInfo)m).GetValue(owner);
    }

    /// <summary>
    /// When the owner resolves to a Type, the member is set as a static one with a null target. The
    /// echo repeats the raw text, not the value read back.
    /// </summary>
    static void Set(string path, string text)
    {
        int dot = path.LastIndexOf('.');
        object owner = Resolve(path.Substring(0, dot));
        string name = path.Substring(dot + 1);
        Type type = owner as Type ?? owner.GetType();
        if (owner is Type) owner = null;
        var m = Member(type, name);
        if (m is FieldInfo f) f.SetValue(owner, Parse(text, f.FieldType));
        else ((PropertyInfo)m).SetValue(owner, Parse(text, ((PropertyInfo)m).PropertyType));
        Console.WriteLine(path + " = " + text);
    }

    /// <summary>
    /// Case order matters: Text and GameObject come before UnityEngine.Object, and string and
    /// IDictionary come before IEnumerable, because a string is also an IEnumerable.
    /// </summary>
    public static string Show(object v)
    {
        switch (v)
        {
            case null: return "null";
            case Text t: return t == null ? "null" : t.text;
            case string s: return s;
            case GameObject go: return go == null ? "null" : go.name + (go.activeInHierarchy ? " (active)" : " (inactive)");
            case UnityEngine.Object o: return o == null ? "null" : o.name + " (" + o.GetType().Name + ")";
            case IDictionary d: return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + ": " + Show(d[k]))) + "}";
            case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
            // Numbers print with the invariant culture, so floats always use a dot.
            case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
            default: return v.ToString();
        }
    }

    // An object of the scene by its "root/child/..." path, inactive ones too.
    static GameObject ScenePath(string path)
    {
        var parts = path.Split(new[] { '/' }, 2);
        var root = Resources.FindObjectsOfTypeAll(typeof(GameObject)).Cast<GameObject>().First(g => g.name == parts[0] && g.transform.parent == null);
        return parts.Length == 1 ? root : root.transform.Find(parts[1]).gameObject;
    }

    /// <summary>
    /// Lists the object's component type names and its direct children only.
    /// </summary>
    static void Find(string path)
    {
        var go = ScenePath(path);
        Console.WriteLine(Show(go) + ": " + string.Join(", ", go.GetComponents<Component>().Select(c => c.GetType().Name)));
        foreach (Transform child in go.transform) Console.WriteLine("  " + Show(child.gameObject));
    }
}
