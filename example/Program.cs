// The host's part, which Unity's player does on a phone: loads the scene, turns typed commands into
// input and game time, and prints what the screen shows. Debug.Log lines print as they come.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

class Program
{
    static void Main()
    {
        MainScene.Load();
        // The first frame starts the scene before any input, as the player's first frame does.
        EngineHost.Frame();
        string line;
        while ((line = System.Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            switch (words[0])
            {
                case "click":
                    if (!EngineHost.Click(words[1], words.Length > 2 ? (int)Number(words[2]) - 1 : 0))
                    {
                        System.Console.WriteLine("no active button " + words[1]);
                    }
                    break;
                case "key":
                    EngineHost.SetAxis(words[1], Number(words[2]));
                    break;
                case "touch":
                    EngineHost.Touch(new Vector2(Number(words[1]), Number(words[2])));
                    break;
                case "release":
                    EngineHost.Release();
                    break;
                case "wait":
                    EngineHost.Run(Number(words[1]));
                    break;
                case "show":
                    Show();
                    break;
                default:
                    System.Console.WriteLine("commands: click NAME [N], key AXIS VALUE, touch X Y, release, wait SECONDS, show");
                    continue;
            }
            if (words[0] != "wait" && words[0] != "show")
            {
                // Two frames pass after each input, as between two taps on a phone: one frame in six
                // has no physics step, and two in a row always have one, so FixedUpdate sees the input.
                EngineHost.Frame();
                EngineHost.Frame();
            }
        }
        EngineHost.Quit();
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static string Point(Vector3 p)
    {
        return "(" + p.x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.0", CultureInfo.InvariantCulture) + ")";
    }

    /// <summary>
    /// Each active text with its object's name, the active buttons, the labels drawn by OnGUI in the
    /// last frame, then the player and each tagged object within 5 units of it.
    /// </summary>
    static void Show()
    {
        foreach (Text text in Object.FindObjectsOfType<Text>())
        {
            if (text.text != "")
            {
                System.Console.WriteLine(text.name + ": " + text.text.Replace("\n", " | "));
            }
        }
        List<string> buttons = new List<string>();
        foreach (Button button in Object.FindObjectsOfType<Button>())
        {
            if (button.enabled && button.interactable)
            {
                buttons.Add(button.name);
            }
        }
        System.Console.WriteLine("buttons: " + string.Join(", ", buttons));
        foreach ((Rect position, string text) label in GUI.labels)
        {
            System.Console.WriteLine("label: " + label.text);
        }
        PlayerController player = Object.FindObjectOfType<PlayerController>();
        if (player == null)
        {
            System.Console.WriteLine("player: none");
            return;
        }
        Vector3 position = player.transform.position;
        System.Console.WriteLine("player: " + Point(position));
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
        {
            if (!t.CompareTag("Untagged") && t != player.transform && Vector2.Distance(t.position, position) < 5)
            {
                System.Console.WriteLine("  " + t.tag + " " + Point(t.position));
            }
        }
    }
}
