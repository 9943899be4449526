/*
 * Reads one command line at a time and drives the Engine with it. Timed input commands step whole
 * frames of 1/60 s, click calls a public method on a component found by type name, and show and
 * inspect write the active objects or one component's fields to the writer given. Run splits each
 * line with Split and dispatches. Find resolves a type name for click and inspect, and Path and
 * Format build the text that show and inspect write. Every frame loop stops once
 * Engine.QuitRequested is set, and parse errors are not caught inside Run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the start's commands, one line each; frames run at 60 a second:
/// wait S · tap · hold S · key NAME · click Type.Method [arg] · background · foreground ·
/// show [filter] · inspect Type. Blank lines and lines starting with # are skipped.
/// </summary>
public class Commands
{
    /// <summary>
    /// One frame's length; wait 0.5 becomes Math.Round(30) = 30 steps of this.
    /// </summary>
    const float Frame = 1f / 60;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// Recomputed from the current screen size on every use.
    /// </summary>
    static Vector3 Centre => new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);

    public void Run(string line, TextWriter output)
    {
        line = line.Trim();
        // Blank and # lines return before any frame is stepped.
        if (line.Length == 0 || line.StartsWith("#")) return;
        var (command, arg) = Split(line);
        switch (command)
        {
            // Invariant culture, so "0.5" parses the same in every locale; an empty or bad
            // argument throws out of Run.
            case "wait": Frames(float.Parse(arg, Inv)); break;
            case "tap": Hold(Frame); break;
            case "hold": Hold(float.Parse(arg, Inv)); break;
            // Parsed ignoring case, so "key space" gives KeyCode.Space; one frame is then stepped
            // so the press is seen.
            case "key": Engine.PressKey(Enum.Parse<KeyCode>(arg, true)); Engine.Step(Frame); break;
            case "click": Click(arg, output); break;
            // Neither pause command steps a frame; the change takes effect on the next stepping
            // command.
            case "background": Engine.ApplicationPause(true); break;
            case "foreground": Engine.ApplicationPause(false); break;
            case "show": Show(arg, output); break;
            case "inspect": Inspect(arg, output); break;
            default: output.WriteLine("unknown command: " + line); break;
        }
    }

    /// <summary>The first word and the rest ("" when none).</summary>
    static (string, string) Split(string s)
    {
        int space = s.IndexOf(' ');
        // "click A.B 3" gives ("click", "A.B 3"); a line with no space gives the whole line and
        // "".
        return space < 0 ? (s, "") : (s.Substring(0, space), s.Substring(space + 1).Trim());
    }

    static void Frames(float seconds)
    {
        // wait 0.01 rounds 0.6 to 1 frame, wait 0.005 rounds 0.3 to 0 frames, and a negative time
        // runs none.
        for (int n = (int)Math.Round(seconds * 60); n > 0 && !Engine.QuitRequested; n--) Engine.Step(Frame);
    }

    /// <summary>Mouse button 0 held at the screen centre for the time given, then released for one frame.</summary>
    static void Hold(float seconds)
    {
        Engine.SetMouse(true, Centre);
        // At least one frame down, so hold 0 still presses for one frame.
        Frames(Math.Max(seconds, Frame));
        Engine.SetMouse(false, Centre);
        if (!Engine.QuitRequested) Engine.Step(Frame);
    }

    /// <summary>What a UI button does: the public method on the first active object of the type.</summary>
    static void Click(string line, TextWriter output)
    {
        var (target, arg) = Split(line);
        // With no dot, or a dot in first place, comp stays null and the method returns without
        // writing anything.
        int dot = target.LastIndexOf('.');
        var comp = dot > 0 ? Find(target.Substring(0, dot), output) : null;
        if (comp == null) return;
        string name = target.Substring(dot + 1);
        var method = comp.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (arg == "" ? 0 : 1));
        if (method == null) { output.WriteLine("no method " + target); return; }
        // The argument text is converted to the parameter's type, so "2" becomes int 2 for an int
        // parameter.
        var args = arg == "" ? null : new[] { Convert.ChangeType(arg, method.GetParameters()[0].ParameterType, Inv) };
        // The call runs inside the next engine step; a method returning IEnumerator is started as
        // a coroutine on the component.
        Engine.Queue(() =>
        {
            if (method.Invoke(comp, args) is IEnumerator routine) ((MonoBehaviour)comp).StartCoroutine(routine);
        });
        Engine.Step(Frame);
    }

    /// <summary>The scene's name, then each active object whose path holds the filter.</summary>
    static void Show(string filter, TextWriter output)
    {
        output.WriteLine("scene " + SceneManager.GetActiveScene().name);
        // Copies the active objects to a list first, so the loop walks a fixed set.
        foreach (var go in Engine.Objects.Where(g => g.activeInHierarchy).ToList())
        {
            string path = Path(go.transform);
            // An empty filter matches every path, since Contains("") is true.
            if (!path.Contains(filter)) continue;
            var s = new StringBuilder(path).Append(" pos=").Append(Format(go.transform.position));
            var text = go.GetComponent<Text>()?.text ?? go.GetComponent<TMP_Text>()?.text;
            // Newlines are escaped so each object stays on one output line.
            if (text != null) s.Append(" text=\"").Append(text.Replace("\n", "\\n")).Append('"');
            var image = go.GetComponent<Image>();
            var sprite = go.GetComponent<tk2dBaseSprite>();
            // Alpha uses "0.##": 0.5 prints "0.5", 1 prints "1".
            if (image != null) s.Append(image.sprite == null ? "" : " sprite=" + image.sprite.name).Append(" alpha=").Append(image.color.a.ToString("0.##", Inv));
            if (sprite != null) s.Append(" sprite=").Append(sprite.CurrentSprite).Append(" alpha=").Append(sprite.color.a.ToString("0.##", Inv));
            // Only playing, unmuted sources are listed; a source without a clip adds an empty
            // name.
            var clips = go.GetComponents<AudioSource>().Where(a => a.isPlaying && !a.mute).Select(a => a.clip?.name).ToList();
            if (clips.Count > 0) s.Append(" audio=").Append(string.Join(",", clips));
            output.WriteLine(s);
        }
    }

    /// <summary>The public and serialized fields of the first active object of the type, one a line.</summary>
    static void Inspect(string typeName, TextWriter output)
    {
        var comp = Find(typeName, output);
        if (comp == null) return;
        output.WriteLine(typeName + " on " + Path(comp.transform));
        // Walks up base types until one in the UnityEngine namespace; DeclaredOnly keeps each
        // field from being listed again at every level.
        for (var t = comp.GetType(); t != null && t.Namespace != "UnityEngine"; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    output.WriteLine(f.Name + " = " + Format(f.GetValue(comp)));
    }

    static Component Find(string typeName, TextWriter output)
    {
        // Searches every type of the distinct assemblies holding these four types for a Component
        // with this short name.
        var type = new[] { typeof(Commands), typeof(LevelController), typeof(GameObject), typeof(Image) }
            .Select(a => a.Assembly).Distinct().SelectMany(a => a.GetTypes())
            .FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
        // First active object, in Engine.Objects order, that carries the component.
        var comp = type == null ? null : Engine.Objects.Where(g => g.activeInHierarchy)
            .Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        if (comp == null) output.WriteLine("no active " + typeName);
        return comp;
    }

    /// <summary>
    /// Joins names from the root down, for example "Canvas/Main/Play".
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    static string Format(object v)
    {
        switch (v)
        {
            case null: return "null";
            // Uses Unity's == so a destroyed object prints "null" instead of its name.
            case UnityEngine.Object o: return o == null ? "null" : o.name;
            case string s: return "\"" + s + "\"";
            case Vector3 p: return string.Format(Inv, "({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z);
            case Vector2 p: return string.Format(Inv, "({0:0.##}, {1:0.##})", p.x, p.y);
            // Comes after the string case, so strings are not printed as character lists; nested
            // lists recurse.
            case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
            case IFormattable f: return f.ToString(null, Inv);
        }
        var type = v.GetType();
        // Structs and classes without [Serializable] use ToString; serializable classes print
        // their public fields as {a=1, b=2}.
        if (!type.IsClass || !type.IsDefined(typeof(SerializableAttribute), false)) return v.ToString();
        return "{" + string.Join(", ", type.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + Format(f.GetValue(v)))) + "}";
    }
}
