/*
 * Builds the scene, then reads standard input a line at a time, splits each line into a command
 * word and arguments, and turns it into engine calls: frames, keys, mouse, scroll and clicks, plus
 * two reports that print objects. Show walks each component of one object by reflection, and
 * Format turns each value into short text.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene and plays it from commands on standard input, one a line, until the
/// input ends or the game calls Application.Quit.
/// </summary>
public static class Program
{
    /// <summary>
    /// Two arguments, if given, are the screen's width and height.
    /// </summary>
    public static void Main(string[] args)
    {
        // Exactly two arguments are parsed with int.Parse, which throws on anything that is not a
        // whole number; any other count keeps 1920 by 1080.
        if (args.Length == 2) GameScene.Build(int.Parse(args[0]), int.Parse(args[1]));
        else GameScene.Build();
        string line;
        // QuitRequested is checked before each read, so once the game quits, no further line is
        // consumed.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so runs of spaces count as one and a blank line runs
            // nothing.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0) Run(words[0], words.Skip(1).ToArray());
        }
    }

    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private static void Run(string command, string[] args)
    {
        // Joining with single spaces lets names that contain a space, such as Main Camera, reach
        // show and click.
        string arg = string.Join(" ", args);
        KeyCode key = KeyCode.None;
        // Key names follow KeyCode's spelling and case, as in press Space.
        if ((command == "press" || command == "hold" || command == "release") && !Enum.TryParse(arg, out key))
        {
            Console.WriteLine($"unknown key: {arg}");
            return;
        }

        switch (command)
        {
            case "frames":
                // The count is parsed as a float and truncated: frames 2.9 runs 2 frames, and a
                // zero or negative count runs none.
                Engine.Frame((int)Number(arg));
                break;
            case "press":
                Engine.Press(key);
                break;
            case "hold":
                Engine.Hold(key);
                break;
            case "release":
                Engine.Release(key);
                break;
            case "mouse":
                // mouse needs two numbers, x then y, in screen pixels.
                Engine.MousePosition = new Vector3(Number(args[0]), Number(args[1]), 0);
                break;
            case "scroll":
                Engine.Scroll(Number(arg));
                break;
            case "click":
                // GameObject.Find, in Unity, finds only active objects, whereas show goes through
                // GameScene.Find.
                Button button = GameObject.Find(arg)?.GetComponent<Button>();
                if (button == null) Console.WriteLine($"no active button named {arg}");
                else Engine.Click(button);
                break;
            case "list":
                foreach (GameObject go in Engine.AllObjects.Where(go => go.activeInHierarchy))
                    Console.WriteLine($"{go.name} {go.transform.position}");
                break;
            case "show":
                Show(arg);
                break;
            default:
                Console.WriteLine($"unknown command: {command}");
                break;
        }
    }

    /// <summary>
    /// One object: active or not, position, and each component's public fields and properties.
    /// </summary>
    private static void Show(string name)
    {
        GameObject go = GameScene.Find(name);
        if (go == null)
        {
            Console.WriteLine($"no object named {name}");
            return;
        }

        Console.WriteLine($"{go.name} active={go.activeInHierarchy} position={go.transform.position}");
        foreach (Component c in go.GetComponents<Component>())
        {
            Console.WriteLine($"  {c.GetType().Name}");
            foreach (MemberInfo member in c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                // Members of Object and Component are skipped, but those of Behaviour and
                // MonoBehaviour, such as enabled, still print.
                if (member.DeclaringType == typeof(UnityEngine.Object) || member.DeclaringType == typeof(Component)) continue;
                object value;
                try
                {
                    // Indexed properties, methods and events fall through to continue.
                    if (member is FieldInfo f) value = f.GetValue(c);
                    else if (member is PropertyInfo p && p.GetIndexParameters().Length == 0) value = p.GetValue(c);
                    else continue;
                }
                catch (Exception e)
                {
                    // A getter that throws arrives wrapped in TargetInvocationException, so the
                    // inner exception's type name is printed.
                    value = e.InnerException?.GetType().Name ?? e.GetType().Name;
                }

                Console.WriteLine($"    {member.Name} = {Format(value)}");
            }
        }
    }

    /// <summary>
    /// Order matters: string comes before IEnumerable, since a string is enumerable too. A
    /// destroyed Unity object compares equal to null and prints null. ICollection counts without
    /// enumerating. Other values use the invariant culture, so 1.5 prints with a dot.
    /// </summary>
    private static string Format(object value) => value switch
    {
        null => "null",
        UnityEngine.Object o => o == null ? "null" : o.name,
        string s => s,
        ICollection list => $"{list.Count} items",
        IEnumerable list => $"{list.Cast<object>().Count()} items",
        _ => Convert.ToString(value, CultureInfo.InvariantCulture)
    };
}
