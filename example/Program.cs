// Does Unity's part: registers the scenes, loads "Menu", reads lines of typed input from standard input,
// runs their frames and prints each active Text whose text changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    static readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();

    public static void Main()
    {
        Console.Write(Start());
        string line;
        while ((line = Console.ReadLine()) != null) Console.Write(Line(line));
    }

    /// <summary>Loads the menu, runs its first frame and returns the screen.</summary>
    public static string Start()
    {
        Scenes.Register();
        shown.Clear();
        Host.LoadScene("Menu");
        return Line("");
    }

    /// <summary>
    /// Tokens: Name presses a key or button for the line's frames; Name=value sets the active UI field, slider or
    /// dropdown of that name, else holds an axis (_ stands for a space); Object.Method(arg) is a click; a number N
    /// runs N frames (else one). Returns the Texts that changed.
    /// </summary>
    public static string Line(string line)
    {
        int frames = 1;
        foreach (string token in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            Match click = Regex.Match(token, @"^([^.=]+)\.(\w+)\((.*)\)$");
            int eq = token.IndexOf('=');
            if (int.TryParse(token, out int n)) frames = n;
            else if (click.Success)
            {
                GameObject target = GameObject.Find(click.Groups[1].Value.Replace('_', ' '));
                if (target == null) Console.Error.WriteLine("No active object " + click.Groups[1].Value);
                else target.SendMessage(click.Groups[2].Value, click.Groups[3].Value == "" ? null : click.Groups[3].Value);
            }
            else if (eq > 0) Set(token.Substring(0, eq).Replace('_', ' '), token.Substring(eq + 1));
            else Host.Hold(token);
        }
        GameObject first = Host.Objects.FirstOrDefault();
        Host.RunFrames(frames);
        Host.ReleaseAll();
        // A scene loaded at the end of the line's last frame shows after its own first frame.
        if (Host.Objects.FirstOrDefault() != first) Host.RunFrames(1);
        return Shown();
    }

    static void Set(string name, string value)
    {
        GameObject g = GameObject.Find(name);
        if (g?.GetComponent<InputField>() is InputField field) field.text = value;
        else if (g?.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(value, CultureInfo.InvariantCulture);
        else if (g?.GetComponent<Dropdown>() is Dropdown dropdown) dropdown.value = int.Parse(value);
        else Host.SetAxis(name, float.Parse(value, CultureInfo.InvariantCulture));
    }

    static string Shown()
    {
        var output = new StringWriter();
        var active = new HashSet<Text>();
        foreach (GameObject g in Host.Objects)
        {
            Text t = g.GetComponent<Text>();
            if (t == null || !t.enabled || !g.activeInHierarchy) continue;
            active.Add(t);
            if (shown.TryGetValue(t, out string old) && old == t.text) continue;
            shown[t] = t.text;
            output.WriteLine(g.name + ": " + t.text);
        }
        foreach (Text gone in shown.Keys.Except(active).ToList()) shown.Remove(gone);
        return output.ToString();
    }
}
