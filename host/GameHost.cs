using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for a player at a console: registers the scene builders, loads the first
/// scene, runs the player loop, carries out typed commands and prints the screen. Tests drive it
/// in-process the same way.
/// </summary>
public class GameHost
{
    /// <summary>Simulated time run after each command, so clicks and scene loads settle.</summary>
    public float SettleSeconds = 0.5f;

    public bool HasQuit { get; private set; }

    readonly List<string> notes = new List<string>();

    public void Start(string sceneName = "UI_TitleScreen")
    {
        EngineHost.Reset();
        Scenes.RegisterAll();
        HasQuit = false;
        // As Play on an open scene does: it loads, and a screen in it gets InitScreen from the
        // game's screen stack, which starts empty.
        GlobalUIController.ResetStack(null);
        GlobalUIController.StartScreen(sceneName, 0f, false);
        Run(SettleSeconds);
    }

    /// <summary>Runs one typed command, then the player loop, and returns the printed screen.</summary>
    public string Execute(string commandLine)
    {
        string[] parts = commandLine.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string command = parts.Length > 0 ? parts[0].ToLowerInvariant() : "show";
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (command)
        {
            case "click":
                Click(arg);
                break;
            case "key":
                if (Enum.TryParse(arg, true, out KeyCode key))
                {
                    EngineHost.PressKey(key);
                }
                else
                {
                    notes.Add("no key " + arg);
                }
                break;
            case "type":
                string[] nameAndText = arg.Split(' ', 2);
                TypeText(nameAndText[0], nameAndText.Length > 1 ? nameAndText[1] : "");
                break;
            case "wait":
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                {
                    Run(seconds);
                    return Screen();
                }
                notes.Add("wait takes seconds, e.g. wait 2");
                break;
            case "inspect":
                string[] nameAndMethod = arg.Split(' ', 2);
                Inspect(nameAndMethod[0], nameAndMethod.Length > 1 ? nameAndMethod[1].Trim() : "");
                break;
            case "show":
                return Screen();
            case "quit":
                HasQuit = true;
                return "";
            default:
                notes.Add("unknown command " + command + " (click, key, type, inspect, wait, show, quit)");
                break;
        }
        Run(SettleSeconds);
        return Screen();
    }

    /// <summary>
    /// The loaded scenes, every active text, every active interactable button, and what was logged
    /// since the last print. Objects are named by the shortest end of their path that is unique.
    /// </summary>
    public string Screen()
    {
        var sb = new StringBuilder();
        sb.AppendLine("== " + (EngineHost.LoadedScenes.Count > 0 ? string.Join(", ", EngineHost.LoadedScenes) : "(no scene)") + " ==");
        var texts = new List<(GameObject go, string text)>();
        foreach (GameObject go in ActiveObjects())
        {
            var shown = go.GetComponents<Text>().Where(t => t.enabled).Select(t => t.text)
                .Concat(go.GetComponents<TMP_Text>().Where(t => t.enabled).Select(t => t.text))
                .Concat(go.GetComponents<InputField>().Select(f => f.text));
            texts.AddRange(shown.Where(t => !string.IsNullOrEmpty(t)).Select(t => (go, t)));
        }
        List<string> textNames = ShortNames(texts.Select(t => t.go).ToList());
        for (int i = 0; i < texts.Count; i++)
        {
            sb.AppendLine("  " + textNames[i] + ": " + texts[i].text.Replace("\n", " / "));
        }
        sb.AppendLine("buttons: " + string.Join("  ", ShortNames(ActiveButtons().Select(b => b.gameObject).ToList())));
        var log = notes.Select(n => "host: " + n).Concat(EngineHost.Log).ToList();
        notes.Clear();
        EngineHost.Log.Clear();
        if (log.Count > 0)
        {
            sb.AppendLine("log:");
            foreach (string line in log)
            {
                sb.AppendLine("  " + line);
            }
        }
        return sb.ToString();
    }

    void Run(float seconds)
    {
        Guarded("the player loop", () => EngineHost.Run(seconds));
    }

    /// <summary>Runs an action, noting an exception it throws instead of ending the host.</summary>
    void Guarded(string what, Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            notes.Add("exception in " + what + ": " + e);
        }
    }

    void Click(string name)
    {
        Button button = Find(ActiveButtons(), name, "button");
        if (button != null)
        {
            Guarded("click " + name, () => ServiceStandIns.PlayerLoopTasks.Run(button.onClick.Invoke));
        }
    }

    /// <summary>Presses an [Inspect] action (a button in the editor's inspector) of a component on the named object.</summary>
    void Inspect(string name, string method)
    {
        const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        var owners = ActiveObjects().SelectMany(go => go.GetComponents<MonoBehaviour>())
            .Where(c => c.GetType().GetMethod(method, Methods, Type.EmptyTypes)?.IsDefined(typeof(AdvancedInspector.InspectAttribute), true) == true).ToList();
        MonoBehaviour owner = Find(owners, name, "object with the inspector action " + method + " on");
        if (owner != null)
        {
            Guarded("inspect " + name + " " + method, () => ServiceStandIns.PlayerLoopTasks.Run(
                () => owner.GetType().GetMethod(method, Methods, Type.EmptyTypes).Invoke(owner, BindingFlags.DoNotWrapExceptions, null, null, null)));
        }
    }

    void TypeText(string name, string text)
    {
        var fields = ActiveObjects().SelectMany(go => go.GetComponents<InputField>()).Where(f => f.interactable).ToList();
        InputField field = Find(fields, name, "input field");
        if (field != null)
        {
            Guarded("type " + name, () => ServiceStandIns.PlayerLoopTasks.Run(() => field.text = text));
        }
    }

    /// <summary>
    /// The one component whose object path ends with name (a name or parent/child), or the nth of
    /// those with the same path when the name ends with #n.
    /// </summary>
    T Find<T>(List<T> candidates, string name, string what) where T : Component
    {
        int hash = name.LastIndexOf('#');
        if (hash <= 0 || !int.TryParse(name.Substring(hash + 1), out int nth))
        {
            nth = 0;
            hash = name.Length;
        }
        string[] wanted = name.Substring(0, hash).Split('/', StringSplitOptions.RemoveEmptyEntries);
        var matches = candidates.Where(c => Matches(PathOf(c.gameObject), wanted)).ToList();
        if (nth <= matches.Count && (matches.Count == 1 || nth > 0))
        {
            return matches[Math.Max(nth, 1) - 1];
        }
        notes.Add(matches.Count == 0 ? "no active " + what + " " + name
            : "several " + what + "s match " + name + ": " + string.Join("  ", matches.Select(m => string.Join("/", PathOf(m.gameObject)))));
        return null;
    }

    static IEnumerable<GameObject> ActiveObjects()
    {
        return EngineHost.AllObjects().Where(go => go.activeInHierarchy).ToList();
    }

    static List<Button> ActiveButtons()
    {
        return ActiveObjects().SelectMany(go => go.GetComponents<Button>()).Where(b => b.enabled && b.interactable).ToList();
    }

    static List<string> PathOf(GameObject go)
    {
        var path = new List<string>();
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            path.Insert(0, t.name);
        }
        return path;
    }

    /// <summary>
    /// True when the object is named like the pattern's last part and the other parts name some of
    /// its ancestors, in order (so zone0/pictureButton finds zone0/.../pictureButton).
    /// </summary>
    static bool Matches(List<string> path, IList<string> pattern)
    {
        int p = pattern.Count - 1;
        if (p < 0 || path[path.Count - 1] != pattern[p])
        {
            return false;
        }
        for (int i = path.Count - 2; i >= 0 && p > 0; i--)
        {
            if (path[i] == pattern[p - 1])
            {
                p--;
            }
        }
        return p == 0;
    }

    /// <summary>
    /// For each object, its name, with the nearest ancestors that tell it from the others in the
    /// list put in front, and #n after it when its whole path repeats.
    /// </summary>
    static List<string> ShortNames(List<GameObject> objects)
    {
        var paths = objects.Select(PathOf).ToList();
        var names = new List<string>();
        foreach (var path in paths)
        {
            var pattern = new List<string> { path[path.Count - 1] };
            var others = paths.Where(o => o != path && Matches(o, pattern)).ToList();
            for (int i = path.Count - 2; i >= 0 && others.Count > 0; i--)
            {
                var longer = new List<string> { path[i] };
                longer.AddRange(pattern);
                var left = others.Where(o => Matches(o, longer)).ToList();
                if (left.Count < others.Count)
                {
                    pattern = longer;
                    others = left;
                }
            }
            // Objects with the same path (e.g. clones of one prefab) are told apart by #n, in order.
            string shortName = string.Join("/", pattern);
            if (others.Count > 0)
            {
                shortName += "#" + (1 + paths.Take(names.Count).Count(o => Matches(o, pattern)));
            }
            names.Add(shortName);
        }
        return names;
    }
}

/// <summary>Console start: optional first argument = scene to start in; commands one a line from stdin.</summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var host = new GameHost();
        GameVars.Load(); // the player's save, or a new game made and saved
        host.Start(args.Length > 0 ? args[0] : "UI_TitleScreen");
        Console.Write(host.Screen());
        string line;
        while (!host.HasQuit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(host.Execute(line));
        }
    }
}
