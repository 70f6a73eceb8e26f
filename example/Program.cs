// The start: Unity would load the game's scene; here the host builds what that scene holds (a
// GameApp object and the tagged ViewRoot with its view manager and two canvases), registers the
// game server stand-in, runs the engine stand-in's frames and reads taps from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public static class Host
{
    public static AY_ViewManager viewManager;

    /// <summary>Starts the game with its save data in dataPath and runs until it settles.</summary>
    public static void Start(string dataPath)
    {
        Engine.Reset();
        Application.persistentDataPath = dataPath;
        UnityWebRequest.RegisterHandler(AY_Const.baseUrl, new GameServer.Server().Handle);

        new GameObject("GameApp", typeof(GameApp));

        var root = new GameObject("ViewRoot");
        root.SetActive(false);
        root.tag = "viewroot";
        root.AddComponent<RectTransform>();
        viewManager = root.AddComponent<AY_ViewManager>();
        SetField(viewManager, "m_ScreenCanvas", AddCanvas(root, "ScreenCanvas"));
        SetField(viewManager, "m_UpperCanvas", AddCanvas(root, "UpperCanvas"));
        root.SetActive(true);

        Settle();
    }

    private static Canvas AddCanvas(GameObject root, string name)
    {
        var go = new GameObject(name, typeof(RectTransform), typeof(Canvas));
        go.transform.SetParent(root.transform);
        ((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return go.GetComponent<Canvas>();
    }

    private static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Runs frames for at least 1.5 seconds, then until input has been open for half a second
    /// (at most 20 seconds in all).
    /// </summary>
    public static void Settle()
    {
        int open = 0;
        for (int i = 0; i < 600 && (i < 45 || open < 15); i++)
        {
            Engine.Frame();
            open = viewManager.interactable ? open + 1 : 0;
        }
    }

    /// <summary>Runs one input line: a button's name taps it on the top view; "back" presses Escape.</summary>
    public static string Enter(string line)
    {
        line = line.Trim();
        string said = string.Empty;
        if (line == "back")
        {
            Input.PressKey(KeyCode.Escape);
        }
        else
        {
            Button button = TopView().GetComponentsInChildren<Button>().FirstOrDefault(b => b.gameObject.name == line);
            if (button == null || !button.Press())
            {
                said = "(no button " + line + " to tap)\n";
            }
        }
        Settle();
        return said + Describe();
    }

    public static AY_View TopView()
    {
        return viewManager.GetCurrScreenOrDialog();
    }

    /// <summary>The current screen, the open dialogs, HUDs and messages, with their texts and buttons.</summary>
    public static string Describe()
    {
        var sb = new StringBuilder();
        foreach (Transform layer in viewManager.GetComponentsInChildren<Canvas>().SelectMany(c => c.transform.Cast<Transform>()))
        {
            foreach (Transform view in layer)
            {
                if (!view.gameObject.activeInHierarchy || view.GetComponent<AY_View>() == null)
                {
                    continue;
                }
                sb.AppendLine(layer.gameObject.name.Replace("Layer", string.Empty) + ": " + view.GetComponent<AY_View>().viewName);
                foreach (Text t in view.GetComponentsInChildren<Text>().Where(t => t.text != string.Empty))
                {
                    sb.AppendLine("  " + t.gameObject.name + ": " + t.text.Replace("\n", " / "));
                }
                var buttons = view.GetComponentsInChildren<Button>().Where(b => b.IsInteractable()).Select(b => b.gameObject.name);
                if (buttons.Any())
                {
                    sb.AppendLine("  buttons: " + string.Join(", ", buttons));
                }
            }
        }
        return sb.ToString();
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        string dataPath = args.Length > 0 ? args[0]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PuzzleGame");
        Host.Start(dataPath);
        Console.Write(Host.Describe());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(Host.Enter(line));
        }
    }
}
