// The game's start: does the engine's part on the stand-in in stubs/ and no more. It loads the
// scene "Main" (Scenes.cs), runs frames at a fixed step and takes typed commands, one a line, as the
// player's input: click NAME, type TEXT, stick X Y, release, key KEYCODE, wait SECONDS,
// load SCENE, net off|on, find NAME, show, quit.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public const float Step = 1f / 60;

    public static void Start(string scene = "Main")
    {
        Scenes.Register();
        Engine.LoadScene(scene);
        Wait(Step);
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Step); i++) Engine.Step(Step);
    }

    static GameObject[] Active(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<GameObject>().Where(o => o.name == name).ToArray();
    }

    /// <summary>Clicks a visible button by its object's name, then runs one frame, and one more to start a scene it loads.</summary>
    public static bool Click(string name)
    {
        Button button = Active(name).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null && b.enabled && b.interactable);
        if (button == null) return false;
        int loads = Engine.scenesLoaded;
        try { button.onClick.Invoke(); }
        catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message); }
        Wait(Step);
        if (Engine.scenesLoaded != loads) Wait(Step);
        return true;
    }

    /// <summary>Types into the name field and ends the edit.</summary>
    public static void Type(string text)
    {
        InputField field = Active("NameField").Select(o => o.GetComponent<InputField>()).First();
        field.text = text;
        field.onEndEdit.Invoke(text);
        Wait(Step);
    }

    public static void Stick(float x, float y) { Engine.HoldPointer(new Vector2(x, y)); }
    public static void Release() { Engine.HoldPointer(null); }

    public static void Key(KeyCode key)
    {
        Engine.PressKey(key);
        Wait(Step);
    }

    public static string Find(string name)
    {
        var found = Active(name);
        return string.Concat(found.Select(o => name + " at " + o.transform.position + "\n")) + found.Length + " found";
    }

    /// <summary>The visible pages' texts, bars' fill and buttons.</summary>
    public static string Show()
    {
        var text = new StringBuilder();
        foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(o => o.name == "UI"))
            foreach (var c in root.GetComponentsInChildren<Component>())
            {
                if (c is Button && ((Button)c).enabled && ((Button)c).interactable) text.AppendLine("[" + c.name + "]");
                else if (c is InputField) text.AppendLine(c.name + ": " + ((InputField)c).text);
                else if (c is Text && ((Text)c).enabled && c.name != "Label") text.AppendLine(c.name + ": " + ((Text)c).text);
                else if (c is Image && (c.name.EndsWith("Bar"))) text.AppendLine(c.name + ": " + ((Image)c).fillAmount.ToString("0.00"));
            }
        return text.ToString().TrimEnd();
    }

    /// <summary>Runs one typed command; false on quit.</summary>
    public static bool Run(string line)
    {
        string[] parts = line.Trim().Split(' ', 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        var inv = CultureInfo.InvariantCulture;
        switch (parts[0])
        {
            case "click": if (!Click(arg)) Console.WriteLine("no visible button " + arg); break;
            case "type": Type(arg); break;
            case "stick":
                string[] xy = arg.Split(' ');
                Stick(float.Parse(xy[0], inv), float.Parse(xy[1], inv));
                break;
            case "release": Release(); break;
            case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), arg)); break;
            case "wait": Wait(float.Parse(arg, inv)); break;
            case "load": Engine.LoadScene(arg); Wait(Step); break;
            case "net": Engine.networkOff = arg == "off"; break;
            case "find": Console.WriteLine(Find(arg)); break;
            case "show": Console.WriteLine(Show()); break;
            case "quit": return false;
            case "": break;
            default: Console.WriteLine("commands: click NAME, type TEXT, stick X Y, release, key KEYCODE, wait SECONDS, load SCENE, net off|on, find NAME, show, quit"); break;
        }
        return true;
    }

    static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "Main");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Run(line)) break;
        }
    }
}
