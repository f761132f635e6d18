using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: does the host's part. No argument boots the app as its config stands; a number sets up
/// that project id first; a scene name opens that scene directly. Then it reads commands on standard
/// input: tap/press/move/release X Y, click OBJECT METHOD [ARG], set OBJECT FIELD VALUE, wait SECONDS,
/// show [OBJECT], quit.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.RegisterAll();
        int projectId = 0;
        string scene = null;
        foreach (string arg in args)
            if (!int.TryParse(arg, out projectId)) scene = arg;
        if (scene != null)
        {
            if (!Engine.HasScene(scene)) { Console.WriteLine("No scene " + scene); return; }
            Engine.BuildScene(scene);
        }
        else
        {
            Engine.Build(() => Boot.Build(projectId));
            Engine.Wait(1.1f);
        }
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try { Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { Console.WriteLine("Error: " + e); }
        }
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static void Run(string[] c)
    {
        if (c.Length == 0) return;
        Console.WriteLine("> " + string.Join(" ", c));
        switch (c[0])
        {
            case "tap": Engine.Tap(Number(c[1]), Number(c[2])); break;
            case "press": Engine.Press(Number(c[1]), Number(c[2])); break;
            case "move": Engine.Move(Number(c[1]), Number(c[2])); break;
            case "release": Engine.Release(Number(c[1]), Number(c[2])); break;
            case "wait": Engine.Wait(Number(c[1])); break;
            case "click": Click(c[1], c[2], c.Length > 3 ? c[3] : null); Engine.Frame(); break;
            case "set": Set(c[1], c[2], string.Join(" ", c, 3, c.Length - 3)); break;
            case "show": if (c.Length > 1) Show(c[1]); else ShowScene(); break;
            case "quit": Engine.QuitRequested = true; break;
            default: Console.WriteLine("Unknown command " + c[0]); break;
        }
    }

    /// <summary>
    /// A UI button: calls the handler on a component of the named object, the active one first (a
    /// button may call a handler on an inactive panel, which the handler then shows). Public static
    /// methods are the editor's buttons.
    /// </summary>
    static void Click(string objectName, string method, string arg)
    {
        GameObject go = Named(objectName);
        if (go == null) { Console.WriteLine("No object " + objectName); return; }
        foreach (Component component in go.GetComponents())
        {
            foreach (MethodInfo m in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public))
            {
                ParameterInfo[] p = m.GetParameters();
                if (m.Name != method || p.Length != (arg == null ? 0 : 1)) continue;
                object[] values = arg == null ? null : new object[] { Value(p[0].ParameterType, arg) };
                m.Invoke(component, values);
                return;
            }
        }
        Console.WriteLine("No method " + method + " on " + objectName);
    }

    /// <summary>The inspector: sets a public field of a component of the named object.</summary>
    static void Set(string objectName, string field, string value)
    {
        GameObject go = Named(objectName);
        if (go == null) { Console.WriteLine("No object " + objectName); return; }
        foreach (Component component in go.GetComponents())
        {
            FieldInfo f = component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public);
            if (f == null) continue;
            f.SetValue(component, Value(f.FieldType, value));
            return;
        }
        Console.WriteLine("No field " + field + " on " + objectName);
    }

    static object Value(Type type, string text)
    {
        return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The screen's stand-in: every public field of the object's components.</summary>
    static void Show(string objectName)
    {
        GameObject go = Named(objectName);
        if (go == null) { Console.WriteLine("No object " + objectName); return; }
        Console.WriteLine(go.name + (go.activeInHierarchy ? " (active)" : " (inactive)") + " at " + go.transform.position);
        foreach (Component component in go.GetComponents())
        {
            Console.WriteLine("  " + component.GetType().Name);
            foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                Console.WriteLine("    " + f.Name + " = " + Format(f.GetValue(component)));
        }
    }

    static GameObject Named(string objectName)
    {
        GameObject go = GameObject.Find(objectName);
        if (go == null) foreach (GameObject o in Engine.Objects) if (o.name == objectName) return o;
        return go;
    }

    static string Format(object value)
    {
        if (value is UnityEngine.Object || value == null) return (UnityEngine.Object)value == null ? "null" : ((UnityEngine.Object)value).name;
        if (value is string) return "\"" + value + "\"";
        if (value is IEnumerable)
        {
            var parts = new System.Collections.Generic.List<string>();
            foreach (object item in (IEnumerable)value) parts.Add(Format(item));
            return "[" + string.Join(", ", parts) + "]";
        }
        return value.ToString();
    }

    /// <summary>Each object name with how many such objects are active and inactive.</summary>
    static void ShowScene()
    {
        var counts = new System.Collections.Generic.Dictionary<string, int[]>();
        foreach (GameObject go in Engine.Objects)
        {
            if (!counts.ContainsKey(go.name)) counts[go.name] = new int[2];
            counts[go.name][go.activeInHierarchy ? 0 : 1]++;
        }
        foreach (var pair in counts) Console.WriteLine(pair.Key + ": " + pair.Value[0] + " active, " + pair.Value[1] + " inactive");
    }
}
