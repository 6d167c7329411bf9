/*
 * Drives the game from a console: Start puts the game assembly's writable static fields back to
 * their first values, registers the scenes, resets the engine on a prefs folder, loads a scene and
 * runs one frame. Run then turns each typed line into an action on an active object, followed by a
 * frame or a stretch of engine time. Objects are found through Active, a depth-first walk of the
 * active hierarchy that Find, Target, Tap and Show all reuse. Start must come before Run, because
 * it sets the folder that the prefs command reads.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

// The Unity player's part: the engine started on scene 0, and the typed commands of the README.
public static class Player
{
    /// <summary>
    /// Engine.Log and Engine.SceneLoaded read this field each time they write, so pointing it at
    /// another writer, even after Start, redirects the engine's messages as well.
    /// </summary>
    public static TextWriter Out = Console.Out;
    static string prefsFolder;

    public static void Start(string prefs = null, int scene = 0)
    {
        // The argument comes first, then the GAME_PREFS_DIR environment variable, then the working
        // directory.
        prefsFolder = prefs ?? Environment.GetEnvironmentVariable("GAME_PREFS_DIR") ?? Directory.GetCurrentDirectory();
        Engine.Log = s => Out.WriteLine(s);
        Engine.SceneLoaded = i => Out.WriteLine("[scene " + i + " loaded]");
        ResetStatics(typeof(PlayerData).Assembly);
        Scenes.Register();
        Engine.Reset(prefsFolder);
        Engine.LoadScene(scene);
        Engine.Frame();
    }

    // A new start of the player is a new process: the game's static fields get their initial values again.
    static Dictionary<FieldInfo, object> initial;

    /// <summary>
    /// The first call takes a snapshot, and every call writes copies of it back, so the game's
    /// later changes to arrays or collections never reach the snapshot.
    /// </summary>
    static void ResetStatics(Assembly game)
    {
        if (initial == null)
        {
            initial = new Dictionary<FieldInfo, object>();
            // Static fields of open generic types can be neither read nor written, so those types
            // are skipped.
            foreach (Type t in game.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                // DeclaredOnly records each field once, under the type that declares it; const and
                // readonly fields are left out because SetValue cannot write them back.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly)
                        initial[f] = Copy(f.GetValue(null));
            }
        }
        foreach (var p in initial)
            p.Key.SetValue(null, Copy(p.Value));
    }

    /// <summary>
    /// The copy is shallow: a List&lt;int&gt; holding 1 and 2 becomes a new list with 1 and 2, but
    /// reference elements stay the same objects, and anything that is not an array or a generic
    /// collection is returned as is.
    /// </summary>
    static object Copy(object value)
    {
        if (value is Array a)
            return a.Clone();
        if (value is System.Collections.ICollection && value.GetType().IsGenericType)
            return Activator.CreateInstance(value.GetType(), value);
        return value;
    }

    // Runs one command line; false at "quit".
    public static bool Run(string line)
    {
        // A null separator splits on any whitespace and empty entries are dropped, so "  tap
        // Play " gives the two words tap and Play.
        string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#"))
            return true;
        // A missing argument throws when w[1] or w[2] is read; Program's loop prints the message
        // and reads the next line.
        switch (w[0])
        {
            case "tap": Tap(w[1], w.Length > 2 ? w[2] : null); Engine.Frame(); break;
            case "hold": Target(w[1]).SendMessage("OnPress", true); Engine.Frame(); break;
            case "release": Target(w[1]).SendMessage("OnPress", false); Engine.Frame(); break;
            case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Engine.Frame(); break;
            case "tilt": Engine.SetAcceleration(new Vector3(Num(w[1]), 0f, 0f)); Engine.Frame(); break;
            case "slide": Target(w[1]).GetComponent<UIProgressBar>().value = Num(w[2]); Engine.Frame(); break;
            case "wait": Engine.Run(Num(w[1])); break;
            // With a path, this prints that object's pose and the poses of all its children,
            // inactive ones included; without a path, it prints the active screen.
            case "show": if (w.Length > 1) Pose(Target(w[1]).transform, w[1]); else Show(); break;
            case "prefs": Prefs(); break;
            case "quit": return false;
            default: Out.WriteLine("unknown command: " + w[0]); break;
        }
        return !Engine.QuitRequested;
    }

    static float Num(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // Active scene objects, depth first, with their paths.
    public static IEnumerable<KeyValuePair<string, GameObject>> Active()
    {
        // Roots are pushed in reverse and children from last to first, so they pop in their own
        // order: roots A and B, with A's children a1 and a2, come out as A, A/a1, A/a2, B.
        var stack = new Stack<KeyValuePair<string, Transform>>();
        foreach (GameObject root in Engine.RootObjects.Reverse())
            stack.Push(new KeyValuePair<string, Transform>(root.name, root.transform));
        while (stack.Count > 0)
        {
            var p = stack.Pop();
            // An inactive object is skipped before its children are pushed, so its whole subtree
            // is dropped.
            if (p.Value == null || !p.Value.gameObject.activeSelf)
                continue;
            yield return new KeyValuePair<string, GameObject>(p.Key, p.Value.gameObject);
            for (int i = p.Value.childCount - 1; i >= 0; i--)
            {
                Transform c = p.Value.GetChild(i);
                stack.Push(new KeyValuePair<string, Transform>(p.Key + "/" + c.name, c));
            }
        }
    }

    // The first active object whose path is TARGET or ends with "/TARGET".
    public static GameObject Find(string target)
    {
        // The "/" keeps names whole: Play matches UI/Menu/Play but not UI/MenuPlay; among several
        // matches, the first in walk order wins.
        foreach (var p in Active())
            if (p.Key == target || p.Key.EndsWith("/" + target))
                return p.Value;
        return null;
    }

    static GameObject Target(string target)
    {
        GameObject go = Find(target);
        if (go == null)
            throw new ArgumentException("no active object " + target);
        return go;
    }

    // A touch on a button: NGUI's OnClick on the object, or the handler Class.Method that the scene wires to it.
    public static void Tap(string target, string arg)
    {
        // A target with a dot that names no active object is read as Class.Method, so an object
        // whose own name contains a dot is still tapped as a button.
        int dot = target.IndexOf('.');
        if (dot < 0 || Find(target) != null)
        {
            // A disabled button's collider is off: the touch does not reach it.
            GameObject button = Target(target);
            Collider box = button.GetComponent<Collider>();
            if (box == null || box.enabled)
                button.SendMessage("OnClick");
            return;
        }
        string cls = target.Substring(0, dot), name = target.Substring(dot + 1);
        Component c = Active().SelectMany(p => p.Value.GetComponents<Component>()).FirstOrDefault(x => x.GetType().Name == cls);
        if (c == null)
            throw new ArgumentException("no active " + cls);
        MethodInfo m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (m == null)
            throw new ArgumentException("no method " + target);
        // A method with parameters gets one argument: the object at the third word's path, or null
        // without one; an exception the handler throws comes back wrapped, which is why Program
        // prints the inner one.
        object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { arg == null ? null : Target(arg) };
        m.Invoke(c, args);
    }

    // The active screen: each active object with its labels' text, its sprites, a slider's value and a button that is off.
    public static void Show()
    {
        foreach (var p in Active())
        {
            foreach (UILabel l in p.Value.GetComponents<UILabel>())
                Out.WriteLine(p.Key + " \"" + l.text + "\"");
            foreach (UISprite s in p.Value.GetComponents<UISprite>())
                Out.WriteLine(p.Key + " [" + s.spriteName + "]");
            foreach (UIProgressBar b in p.Value.GetComponents<UIProgressBar>())
                Out.WriteLine(p.Key + " <" + b.value.ToString(CultureInfo.InvariantCulture) + ">");
            UIButton button = p.Value.GetComponent<UIButton>();
            if (button != null && !button.isEnabled)
                Out.WriteLine(p.Key + " (off)");
        }
    }

    // An object's world position, rotation and scale, then its children's.
    static void Pose(Transform t, string path)
    {
        Out.WriteLine(path + " at " + t.position + " turned " + t.eulerAngles + " scaled " + t.localScale);
        for (int i = 0; i < t.childCount; i++)
            Pose(t.GetChild(i), path + "/" + t.GetChild(i).name);
    }

    static void Prefs()
    {
        string file = Path.Combine(prefsFolder, "PlayerPrefs.prefs");
        if (File.Exists(file))
            foreach (string l in File.ReadAllLines(file))
                Out.WriteLine(l);
    }
}
