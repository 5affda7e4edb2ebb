// Part of the stand-in for WordCrow's Unity scene: the driver that the host and the tests share.
// It starts WordCrow on a data folder and does what a user does, a command at a time; after each
// command one frame runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using SimpleFileBrowser;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Driver
{
    private readonly TextWriter output;
    private bool dialogOpen;

    public WordCrow WordCrow { get; private set; }

    // Starts WordCrow on DIR: its data in DIR/Data, its cache in DIR/Cache.
    public Driver(string dir, TextWriter output)
    {
        this.output = output;
        Engine.Reset();
        dir = Path.GetFullPath(dir);
        Application.persistentDataPath = Path.Combine(dir, "Data");
        Application.temporaryCachePath = Path.Combine(dir, "Cache");
        Directory.CreateDirectory(Application.persistentDataPath);
        Directory.CreateDirectory(Application.temporaryCachePath);
        WordCrow = Scene.Build();
        Frame();
    }

    public bool Quit
    {
        get { return Application.quitRequested; }
    }

    // Runs one command line; false when it is quit.
    public bool Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string rest = words.Length > 1 ? words[1] : "";
        string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "click":
                if (args.Length >= 3)
                {
                    Click(args[0], Number(args[1]), Number(args[2]));
                }
                else
                {
                    Click(args.Length > 0 ? args[0] : "");
                }
                break;
            case "type":
                string[] pathAndText = rest.Split(' ', 2);
                Type(pathAndText[0], pathAndText.Length > 1 ? pathAndText[1].Replace("\\n", "\n") : "");
                break;
            case "key":
                Key(rest);
                break;
            case "pick":
                Pick(rest);
                break;
            case "cancel":
                Cancel();
                break;
            case "wait":
                Wait(Number(rest));
                break;
            case "show":
                output.Write(Show(rest.Length > 0 ? rest : null));
                Frame();
                break;
            case "quit":
                return false;
            default:
                Say("unknown command: " + words[0]);
                break;
        }
        return !Quit;
    }

    // Presses the Button at PATH; where it has none, a pointer goes down on it, at (X, Y) when given.
    public void Click(string path, float? x = null, float? y = null)
    {
        GameObject target = Reach(path);
        if (target != null)
        {
            if (x.HasValue && y.HasValue)
            {
                Input.mousePosition = new Vector3(x.Value, y.Value, 0);
            }
            Button button = target.GetComponent<Button>();
            if (button != null)
            {
                if (button.enabled) Safely(button.onClick.Invoke);
            }
            else
            {
                PointerEventData data = new PointerEventData { position = Input.mousePosition };
                foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
                {
                    Safely(() => handler.OnPointerDown(data));
                }
                Input.ReleaseMouse();
            }
        }
        Frame();
    }

    // Types TEXT into the input field at PATH (or the first inside it), replacing what was there, and ends the edit.
    public void Type(string path, string text)
    {
        GameObject target = Reach(path);
        if (target != null)
        {
            TMP_InputField input = target.GetComponent<TMP_InputField>() ?? target.GetComponentInChildren<TMP_InputField>();
            if (input == null)
            {
                Say("no input field at " + path);
            }
            else if (!input.enabled)
            {
                Say("the input field at " + path + " takes no typing");
            }
            else
            {
                Safely(() => input.Type(text));
            }
        }
        Frame();
    }

    // Presses a key: down in this frame, up in the next.
    public void Key(string name)
    {
        if (!Enum.TryParse(name.Trim(), out KeyCode key))
        {
            Say("no key " + name);
            Frame();
            return;
        }
        Input.PressKey(key);
        Frame();
        Frame();
    }

    // Answers the open file dialog with FILE.
    public void Pick(string file)
    {
        if (!FileBrowser.IsOpen)
        {
            Say("no file dialog is open");
        }
        else if (!FileBrowser.Pick(file))
        {
            Say("the dialog does not take " + file);
        }
        Frame();
    }

    public void Cancel()
    {
        if (!FileBrowser.Cancel())
        {
            Say("no file dialog is open");
        }
        Frame();
    }

    // Lets that much game time pass.
    public void Wait(float seconds)
    {
        int frames = Math.Max(1, (int)Math.Ceiling(seconds / Time.deltaTime - 1e-3));
        for (int i = 0; i < frames && !Quit; i++)
        {
            Frame();
        }
    }

    public void Frame()
    {
        Engine.Frame();
        if (FileBrowser.IsOpen && !dialogOpen)
        {
            Say(FileBrowser.IsLoadDialog ? "A file dialog is open to load a file: pick FILE or cancel." : "A file dialog is open to save a file: pick FILE or cancel.");
        }
        dialogOpen = FileBrowser.IsOpen;
    }

    // The active objects under PATH (all, without PATH) as an indented tree: each name, and the text of a text or input field.
    public string Show(string path = null)
    {
        StringBuilder tree = new StringBuilder();
        if (path == null)
        {
            foreach (GameObject root in Engine.Roots())
            {
                if (root.activeSelf) Print(root, 0, tree);
            }
        }
        else
        {
            GameObject target = Reach(path);
            if (target != null) Print(target, 0, tree);
        }
        return tree.ToString();
    }

    // The text of the text or input field at PATH (or, failing that, the first inside it).
    public string Text(string path)
    {
        GameObject target = Find(path);
        if (target == null) return null;
        return TextOf(target) ?? target.GetComponentInChildren<TMP_Text>()?.text;
    }

    // The active object at PATH: object names separated by '/', the last ones of its path from the
    // root; Name[N] on the last name takes the N-th such object (from 0), else the first.
    public GameObject Find(string path)
    {
        List<GameObject> found = FindAll(path, true);
        int index = Index(ref path);
        return index < found.Count ? found[index] : null;
    }

    // Every object at PATH (the [N] aside), active ones only when asked.
    public List<GameObject> FindAll(string path, bool activeOnly = true)
    {
        Index(ref path);
        string[] names = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        List<GameObject> found = new List<GameObject>();
        foreach (GameObject root in Engine.Roots())
        {
            Search(root, new List<string>(), names, activeOnly, found);
        }
        return found;
    }

    private GameObject Reach(string path)
    {
        GameObject target = Find(path);
        if (target == null)
        {
            Say(FindAll(path, false).Count > 0 ? path + " is inactive: it can't be used" : "no object " + path);
        }
        return target;
    }

    private static int Index(ref string path)
    {
        int open = path.LastIndexOf('[');
        if (open < 0 || !path.EndsWith("]") || path.IndexOf('/', open) >= 0) return 0;
        int index = int.Parse(path.Substring(open + 1, path.Length - open - 2), CultureInfo.InvariantCulture);
        path = path.Substring(0, open);
        return index;
    }

    private static void Search(GameObject go, List<string> trail, string[] names, bool activeOnly, List<GameObject> found)
    {
        if (activeOnly && !go.activeSelf) return;
        trail.Add(go.name);
        bool match = names.Length > 0 && trail.Count >= names.Length;
        for (int i = 0; match && i < names.Length; i++)
        {
            match = trail[trail.Count - names.Length + i] == names[i];
        }
        if (match) found.Add(go);
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Search(go.transform.GetChild(i).gameObject, trail, names, activeOnly, found);
        }
        trail.RemoveAt(trail.Count - 1);
    }

    private static void Print(GameObject go, int depth, StringBuilder tree)
    {
        tree.Append(' ', depth * 2).Append(go.name);
        string text = TextOf(go);
        if (text != null)
        {
            tree.Append(": ").Append(text.Replace("\n", "\\n"));
        }
        tree.Append('\n');
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            if (child.activeSelf) Print(child, depth + 1, tree);
        }
    }

    private static string TextOf(GameObject go)
    {
        TMP_Text text = go.GetComponent<TMP_Text>();
        if (text != null) return text.text;
        return go.GetComponent<TMP_InputField>()?.text;
    }

    private static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    private static void Safely(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private void Say(string line)
    {
        output.WriteLine(line);
    }
}
