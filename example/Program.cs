/*
 * Runs the game headless: it registers the scenes, asks for scene 0 and steps one frame, then runs
 * one command per input line. Lines come from the file named by the first argument, or else from
 * standard input. A failing command prints one error line and the loop goes on. Walk turns a
 * dotted path into a value, and Set, Call and Arg build on it to write members, invoke methods and
 * read object arguments.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays Unity's part. Loads scene 0, then runs the commands read from standard input or
/// from the file named as its argument, one a line (see README.md).
/// </summary>
public static class Program {

    const float frame = 1 / 60f;
    const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

    public static void Main(string[] args) {
        // Float parsing and printing use a dot in every locale, so "0.5" means one half.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        SceneManager.LoadSceneAsync(0);
        Engine.Frame(frame);

        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        for (string line; (line = input.ReadLine()) != null;) {
            // Text after the first # is dropped, and runs of spaces count as one separator.
            string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try {
                Run(words);
            } catch (Exception e) {
                Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
        }
    }

    static void Run(string[] words) {
        switch (words[0]) {
            case "wait":
                // Seconds become a rounded frame count: "wait 1" runs 60 frames, and "wait 0.005"
                // rounds 0.3 down and runs none.
                for (int i = (int)Math.Round(float.Parse(words[1]) / frame); i > 0; i--) Engine.Frame(frame);
                break;
            case "key":
                // Engine.Frame clears Input.keys at its end, so the key is down for exactly this
                // frame.
                Input.keys.Add(Enum.Parse<KeyCode>(words[1]));
                Engine.Frame(frame);
                break;
            case "mouse":
                Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                break;
            case "click":
                Input.buttons.Add(0);
                Engine.Frame(frame);
                break;
            case "get":
                Print(Walk(words[1]).target);
                break;
            case "set":
                Set(words[1], string.Join(" ", words.Skip(2)));
                break;
            case "call":
                Call(words[1], words.Skip(2).ToArray());
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    static Type TypeNamed(string name) {
        return typeof(Engine).Assembly.GetTypes().FirstOrDefault(t => t.Name == name) ?? throw new ArgumentException("no type " + name);
    }

    /// <summary>
    /// A type's name (a component type means the scene's one object of it), then members or list indices.
    /// </summary>
    static (object target, Type type) Walk(string path) {
        string[] parts = path.Split('.');
        Type type = TypeNamed(parts[0]);
        // LevelManager is not a Component, so "LevelManager.level" reads the static field with no
        // object; a Component type starts from the scene's first live instance.
        object target = type.IsSubclassOf(typeof(Component)) ? UnityEngine.Object.FindObjectOfType(type) ?? throw new ArgumentException("no " + type.Name + " in the scene") : null;
        foreach (string part in parts.Skip(1)) {
            // A part that parses as an integer always indexes the current value as a sequence:
            // "UIManager.levelButtonGraphics.1" gives the second element.
            target = int.TryParse(part, out int i) ? ((IEnumerable)target).Cast<object>().ElementAt(i) : Member(type, part) switch {
                FieldInfo f => f.GetValue(target),
                PropertyInfo p => p.GetValue(target),
                _ => throw new ArgumentException("no member " + part)
            };
            // Later parts are looked up on the value's runtime type; after a null value, any
            // further part fails.
            type = target?.GetType();
        }
        return (target, type);
    }

    static MemberInfo Member(Type type, string name) {
        return type.GetMember(name, all).FirstOrDefault();
    }

    static void Set(string path, string value) {
        // The last dot splits the path: "LevelManager.level" walks "LevelManager" and then sets
        // "level".
        int dot = path.LastIndexOf('.');
        (object target, Type type) = Walk(path[..dot]);
        switch (Member(type, path[(dot + 1)..])) {
            case FieldInfo f: f.SetValue(target, Arg(value, f.FieldType)); break;
            case PropertyInfo p: p.SetValue(target, Arg(value, p.PropertyType)); break;
            default: throw new ArgumentException("no member " + path);
        }
    }

    /// <summary>
    /// Calls the method of that name which takes the arguments; a generic one names its types: Load&lt;AudioClip&gt;.
    /// </summary>
    static void Call(string path, string[] args) {
        int dot = path.LastIndexOf('.');
        (object target, Type type) = Walk(path[..dot]);
        string name = path[(dot + 1)..];
        // "Load<AudioClip>" gives the type list [AudioClip]: the text between the first < and the
        // last character is split at commas.
        Type[] generic = name.Contains('<') ? name[(name.IndexOf('<') + 1)..^1].Split(',').Select(TypeNamed).ToArray() : null;
        name = name.Split('<')[0];
        foreach (MethodInfo m in type.GetMethods(all).Where(m => m.Name == name && m.IsGenericMethodDefinition == (generic != null))) {
            MethodInfo method = generic != null ? m.MakeGenericMethod(generic) : m;
            ParameterInfo[] ps = method.GetParameters();
            // Overloads are told apart only by argument count; the first one that fits is called,
            // and omitted optional parameters take their defaults.
            if (args.Length > ps.Length || args.Length < ps.Count(p => !p.IsOptional)) continue;
            object result = method.Invoke(target, ps.Select((p, i) => i < args.Length ? Arg(args[i], p.ParameterType) : p.DefaultValue).ToArray());
            if (method.ReturnType != typeof(void)) Print(result);
            return;
        }
        throw new ArgumentException("no method " + path + " taking " + args.Length + " arguments");
    }

    /// <summary>
    /// A number, true/false, a word for a string, numbers joined by commas for a Vector3 or Color, or a PATH.
    /// </summary>
    static object Arg(string s, Type t) {
        // Strings are checked first, so a string parameter is never read as a path.
        if (t == typeof(string)) return s;
        if (t.IsEnum) return Enum.Parse(t, s);
        if (t.IsPrimitive) return Convert.ChangeType(s, t);
        if (t != typeof(Vector3) && t != typeof(Color)) return Walk(s).target;
        float[] n = s.Split(',').Select(float.Parse).ToArray();
        // "1,0,0" gives alpha 1, and "1,0,0,0.5" gives half alpha.
        return t == typeof(Vector3) ? new Vector3(n[0], n[1], n[2]) : new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
    }

    static void Print(object o) {
        // Strings are excluded from the sequence case so they print whole rather than one char per
        // line.
        if (o is IEnumerable list && !(o is string)) {
            foreach (object item in list) Console.WriteLine(item);
        } else {
            Console.WriteLine(o ?? "null");
        }
    }
}
