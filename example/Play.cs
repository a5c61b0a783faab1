using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Unity's part at run time: runs frames and turns a typed line into the tap of the button that
/// calls that public method, and prints what the current screen shows.
/// </summary>
public static class Play
{
    public const float TapSeconds = 1.5f;

    public static void Run(float seconds)
    {
        Engine.Run(seconds);
    }

    /// <summary>
    /// "Name [arg]": calls the public method Name of an active script, on the current screen first,
    /// else anywhere in the scene, then runs TapSeconds of frames. False when no active script has it.
    /// </summary>
    public static bool Tap(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Transform screen = MainManager.Instance.currentScreen.transform;
        MethodInfo method = null;
        MonoBehaviour target = Object.FindObjectsOfType<MonoBehaviour>()
            .OrderBy(b => IsUnder(b.transform, screen) ? 0 : 1)
            .FirstOrDefault(b => (method = b.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) != null);
        if (target == null)
            return false;
        method.Invoke(target, method.GetParameters()
            .Select(p => Convert.ChangeType(words[1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
        Run(TapSeconds);
        return true;
    }

    static bool IsUnder(Transform t, Transform ancestor)
    {
        return t != null && (t == ancestor || IsUnder(t.parent, ancestor));
    }

    /// <summary>
    /// The screen's name, the money and the camera, then its active texts, stat rows, and the
    /// names of its other active parts.
    /// </summary>
    public static string Screen()
    {
        MainManager mm = MainManager.Instance;
        string model = MenuFighters.Instance.currentFighter < 0 ? "" : " | model " + AFConfigData.config.characters[MenuFighters.Instance.currentFighter].myName;
        var lines = new List<string> { $"== {mm.currentScreen.name.Replace("(Clone)", "")} | money {mm.money} | camera {mm.mainCamera.position}{model}" };
        var shown = new List<string>();
        Walk(mm.currentScreen.transform, lines, shown);
        lines.Add("shown: " + string.Join(", ", shown));
        return string.Join(Environment.NewLine, lines);
    }

    static void Walk(Transform parent, List<string> lines, List<string> shown)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            GameObject go = parent.GetChild(i).gameObject;
            if (!go.activeSelf)
                continue;
            Text text = go.GetComponent<Text>();
            OneStatView row = go.GetComponent<OneStatView>();
            WinsIndicator wins = go.GetComponent<WinsIndicator>();
            if (text != null)
                lines.Add(go.name + ": " + text.text);
            else if (row != null)
                lines.Add($"{go.name}: level {row.cells.Count(c => c.sprite == row.GetComponentInParent<StatsView>().filled)}, cost {row.cost.text}");
            else
                shown.Add(go.name + (wins != null && wins.IsWin() ? " (won)" : ""));
            if (row == null)
                Walk(go.transform, lines, shown);
        }
    }
}
