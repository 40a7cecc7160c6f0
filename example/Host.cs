// The engine's host: starts the build list at scene 0 and turns typed commands into the engine's
// input (taps, typing, keys, AR targets, end of a video), running frames after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using RenderHeads.Media.AVProVideo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds no state of its own: commands act on the Engine's current roots, and both Start and Run
/// settle at the end, so the result reflects the frames a command set off.
/// </summary>
public static class Host
{
    public static void Start((string name, Action build)[] scenes)
    {
        Engine.Reset(scenes);
        // Builds scene 0 at once rather than requesting a load, so it exists before any frame
        // runs; Settle then runs frames until nothing waits on a web request or on a timer of a
        // second or less.
        Engine.LoadNow(0);
        Engine.Settle();
    }

    /// <summary>Runs one console command and gives what it prints.</summary>
    public static string Run(string line)
    {
        // Splitting into at most three parts keeps the inner spaces of typed text: 'type CodeInput
        // 12 34' gives arg CodeInput and rest '12 34'. A blank line returns before any frame runs.
        var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return "";
        string arg = parts.Length > 1 ? parts[1] : null;
        string rest = parts.Length > 2 ? parts[2] : "";
        string output = "";
        try
        {
            switch (parts[0])
            {
                case "show": output = Show(); break;
                case "tap":
                    var button = Find(arg)?.GetComponent<Button>();
                    // The interactable check stands in for a real press, since onClick.Invoke
                    // calls the listeners whatever the button's state.
                    if (button == null) output = $"no button {arg}\n";
                    else if (!button.interactable) output = $"{arg} can't be pressed\n";
                    else button.onClick.Invoke();
                    break;
                case "type":
                    var field = Find(arg)?.GetComponent<TextInput>();
                    if (field != null) field.text = rest; else output = $"no input field {arg}\n";
                    break;
                case "key":
                    // A frame runs even for an unknown key; keys are cleared right after that
                    // frame's Update calls, so only this frame sees the press.
                    if (arg == "escape") Engine.PressKey(KeyCode.Escape); else output = $"no key {arg}\n";
                    Engine.Step();
                    break;
                // A missing or malformed number throws here, and the catch turns it into an
                // exception line.
                case "wait": Engine.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "found":
                case "lost":
                    // FindAny searches inactive objects too, so a target is reached while it or a
                    // parent is hidden.
                    var target = FindAny(arg)?.GetComponent<easyar.ImageTargetController>();
                    if (target == null) output = $"no AR target {arg}\n";
                    else if (parts[0] == "found") target.Found(); else target.Lost();
                    break;
                case "end":
                    var player = Find(arg)?.GetComponent<MediaPlayer>();
                    if (player == null) output = $"no video player {arg}\n"; else player.ReachEnd();
                    break;
                case "quit": Engine.QuitRequested = true; break;
                default: output = $"unknown command {parts[0]}\n"; break;
            }
        }
        catch (Exception e)
        {
            output += "exception: " + e.Message + "\n";
        }
        // Settles after every command, failed ones included, so whatever a listener started (a
        // coroutine, a request or a scene load) has run before the output returns.
        Engine.Settle();
        return output;
    }

    /// <summary>
    /// Depth first, parent before children; with activeOnly an inactive object drops its whole
    /// subtree, since nothing under it is active in hierarchy.
    /// </summary>
    static IEnumerable<GameObject> Tree(GameObject go, bool activeOnly)
    {
        if (activeOnly && !go.activeInHierarchy) yield break;
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
            foreach (var g in Tree(go.transform.GetChild(i).gameObject, activeOnly)) yield return g;
    }

    static IEnumerable<GameObject> All(bool activeOnly) => Engine.Roots.ToList().SelectMany(r => Tree(r, activeOnly));

    static GameObject Pick(IEnumerable<GameObject> objects, string name)
    {
        if (name == null) return null;
        // 'Label#2' gives name Label and n 2, so Skip(1) passes the first match; '#2' alone or an
        // unparsable suffix stays in the name with n 1, and #0 or a negative n still gives the
        // first match.
        int n = 1, hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash); else n = 1;
        return objects.Where(g => g.name == name).Skip(n - 1).FirstOrDefault();
    }

    /// <summary>An active object by name; NAME#2 is the second of that name.</summary>
    public static GameObject Find(string name) => Pick(All(true), name);

    static GameObject FindAny(string name) => Pick(All(false), name);

    /// <summary>Each active object with a text, an input field, a button, a video or a named sprite, under its parents.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine($"== scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name} ==");
        foreach (var root in Engine.Roots.ToList()) Show(root, 0, sb);
        return sb.ToString();
    }

    static bool Shown(GameObject go) => go.GetComponent<Text>() != null || go.GetComponent<TMP_Text>() != null
        || go.GetComponent<Button>() != null || go.GetComponent<TextInput>() != null
        || go.GetComponent<MediaPlayer>() != null || !string.IsNullOrEmpty(SpriteName(go));

    static string SpriteName(GameObject go) => go.GetComponent<Image>()?.sprite?.name;

    /// <summary>
    /// Returns whether it wrote anything: an object is listed if it or any descendant has something
    /// to show, so a label's parents stay for indentation and empty branches vanish.
    /// </summary>
    static bool Show(GameObject go, int depth, StringBuilder sb)
    {
        if (!go.activeInHierarchy) return false;
        // The object's own line and its children's lines are buffered apart, because whether the
        // line is kept is known only after the children are visited.
        var own = new StringBuilder();
        own.Append(new string(' ', depth * 2)).Append(go.name);
        if (go.GetComponent<Text>() is Text t) own.Append($"  \"{t.text}\"");
        if (go.GetComponent<TMP_Text>() is TMP_Text tt) own.Append($"  \"{tt.text}\"");
        if (go.GetComponent<TextInput>() is TextInput f) own.Append($"  [input \"{f.text}\"]");
        if (go.GetComponent<Button>() is Button b)
            own.Append(b.interactable ? "  [button]" : "  [button, can't be pressed]")
               .Append("  " + (b.targetGraphic != null ? b.targetGraphic.color : Color.white));
        if (SpriteName(go) is { Length: > 0 } sprite) own.Append($"  [sprite {sprite}]");
        if (go.GetComponent<MediaPlayer>() is MediaPlayer mp)
            own.Append($"  [video \"{mp.m_VideoPath}\", {(mp.Control.IsPlaying() ? "playing" : "not playing")}]");
        var children = new StringBuilder();
        bool any = false;
        for (int i = 0; i < go.transform.childCount; i++)
            any |= Show(go.transform.GetChild(i).gameObject, depth + 1, children);
        if (!any && !Shown(go)) return false;
        sb.AppendLine(own.ToString()).Append(children);
        return true;
    }
}
