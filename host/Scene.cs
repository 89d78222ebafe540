// The start: does Unity's part for the game's scripts. It reads the settings, builds the scene's root objects
// with their scripts, runs the frame loop and reads a player's typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine;

public static class Scene
{
    /// <summary>The scene's root objects and the scripts on them, by the names the game's files look up.</summary>
    public static readonly string[][] Roots =
    {
        new[] { "Main Camera", "UnityEngine.Camera", "CameraEffect" },
        new[] { "UIRoot", "UIMsgReceive" },
        new[] { "AF_Recieve", "Recieve", "AfAssetLoader" },
        new[] { "FunctionVersion", "FunctionVersion" },
        new[] { "Login", "LoginController" },
        new[] { "Game", "GameMsgReceive", "XmlDataParse", "HookController" },
        new[] { "MainPanel" },
        new[] { "Poor" },
    };

    /// <summary>The folder that holds settings.json, found from the working folder upwards.</summary>
    public static string DataFolder()
    {
        // The working folder is searched first, then the program's folder. The nearest folder
        // upwards that holds data/settings.json wins. If neither path finds one, a
        // FileNotFoundException is thrown.
        for (var d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
            if (File.Exists(Path.Combine(d.FullName, "data", "settings.json"))) return Path.Combine(d.FullName, "data");
        for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (File.Exists(Path.Combine(d.FullName, "data", "settings.json"))) return Path.Combine(d.FullName, "data");
        throw new FileNotFoundException("data/settings.json");
    }

    /// <summary>Reads the settings into Application.Settings; PlayerPrefs go to their file unless inMemory.</summary>
    public static void LoadSettings(bool inMemory)
    {
        var data = DataFolder();
        // persistentDataPath and playerPrefs in the settings are taken relative to this folder,
        // the parent of data. Path.Combine keeps a rooted setting as it stands.
        var top = Path.GetDirectoryName(data);
        // Every setting is stored as text. A JSON string gives its value without quotes, a number
        // such as 3 gives "3", and an object or array gives its JSON text.
        foreach (var p in JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "settings.json"))).RootElement.EnumerateObject())
            Application.Settings[p.Name] = p.Value.ToString();
        Application.Settings["dataFolder"] = data;
        // The folder is created before the setting is overwritten with the full path, so later
        // readers always get an existing, absolute folder.
        var run = Path.Combine(top, Application.Settings["persistentDataPath"]);
        Directory.CreateDirectory(run);
        Application.Settings["persistentDataPath"] = run;
        if (!inMemory) PlayerPrefs.UseFile(Path.Combine(top, Application.Settings["playerPrefs"]));
    }

    /// <summary>Builds the root objects; each is filled while inactive, then activated so that Awake runs.
    /// A reference field whose type is a script on a root object points at it, as the scene's would.</summary>
    public static void Build()
    {
        // Loads the game's scripts first, so their type names can be resolved below.
        Assembly.Load("Game");
        EngineLoop.LoadScene(() =>
        {
        var scripts = new List<Component>();
        foreach (var root in Roots)
        {
            // Element 0 is the object's name and the rest are script type names. "MainPanel" and
            // "Poor" get no scripts.
            var go = new GameObject(root[0]);
            foreach (var name in root.Skip(1))
            {
                scripts.Add(go.AddComponent(Resources.FindType(name)));
            }
        }
        foreach (var c in scripts)
        {
            // Only the Game assembly's own classes are walked, so fields of engine base classes
            // are never touched.
            for (var t = c.GetType(); t != null && t.Assembly.GetName().Name == "Game"; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only fields the engine would serialize are filled: public or
                    // [SerializeField], and not readonly.
                    if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    // The first script in Roots order whose type fits is used, and a script never
                    // gets itself. A field that is already set is left as it is.
                    var target = scripts.FirstOrDefault(x => x != c && f.FieldType.IsInstanceOfType(x));
                    if (target != null && f.GetValue(c) == null) f.SetValue(c, target);
                }
            Resources.FillReferences(c);
        }
        });
    }

    static IEnumerable<GameObject> AllRoots()
    {
        // The engine's private static list of roots is read by reflection. ToArray hands back a
        // copy, so the list can change while it is printed.
        var f = typeof(GameObject).GetField("roots", BindingFlags.NonPublic | BindingFlags.Static);
        return ((List<GameObject>)f.GetValue(null)).ToArray();
    }

    /// <summary>The active objects under the path (or every root), with their scripts and what they show.</summary>
    public static string Show(string path)
    {
        var sb = new StringBuilder();
        // With a path, only that object is printed. A path that finds nothing prints nothing.
        var start = string.IsNullOrEmpty(path) ? AllRoots().Where(g => g.activeInHierarchy) : new[] { Find(path) }.Where(g => g != null);
        foreach (var go in start) Print(go, 0, sb);
        return sb.ToString();
    }

    static void Print(GameObject go, int depth, StringBuilder sb)
    {
        // An inactive object and its whole subtree are left out.
        if (!go.activeInHierarchy) return;
        sb.Append(new string(' ', depth * 2)).Append(go.name);
        // Transform is left out because every object has one.
        var comps = go.GetComponents<Component>().Where(x => !(x is Transform)).ToArray();
        if (comps.Length > 0) sb.Append(" [").Append(string.Join(", ", comps.Select(x => x.GetType().Name))).Append(']');
        foreach (var x in comps) sb.Append(Shows(x));
        sb.AppendLine();
        foreach (Transform child in go.transform) Print(child.gameObject, depth + 1, sb);
    }

    /// <summary>What a widget shows: a label's text, a sprite's name or tint, an input's value, a renderer's texture size,
    /// a camera's size, a faded panel's alpha, an audio source's clip and state, a bar's value, where a chat line or a floating tip stands.</summary>
    static string Shows(Component x)
    {
        // Only the first matching branch counts. A tinted tk2dSprite shows its colour instead of
        // its sprite name. A renderer without a texture and a fully opaque panel show nothing. An
        // audio source that is disabled or at volume 0 reads "muted" even while playing.
        string name = null, v = null;
        if (x is UILabel l) { name = "text"; v = l.text; }
        else if (x is UISprite s) { name = "spriteName"; v = s.spriteName; }
        else if (x is tk2dSprite t && t.color != Color.white) { name = "color"; v = t.color.ToString(); } // a tint
        else if (x is tk2dSprite k) { name = "spriteName"; v = k.spriteName; }
        else if (x is UIInput i) { name = "value"; v = i.value; }
        else if (x is Renderer r && r.material.mainTexture != null) { name = "mainTexture"; v = r.material.mainTexture.width + "x" + r.material.mainTexture.height; }
        else if (x is Camera c) { name = "orthographicSize"; v = c.orthographicSize.ToString(CultureInfo.InvariantCulture); }
        else if (x is UIPanel p && p.alpha < 1) { name = "alpha"; v = p.alpha.ToString("0.##", CultureInfo.InvariantCulture); }
        else if (x is AudioSource a) return " clip=\"" + (a.clip != null ? a.clip.name : "") + "\" " + (!a.enabled || a.volume == 0 ? "muted" : a.isPlaying ? "playing" : "stopped");
        else if (x is UIProgressBar b) { name = "value"; v = b.value.ToString("0.##", CultureInfo.InvariantCulture); }
        else if (x is ChatText || x is TipsLabel) { name = "y"; v = x.transform.localPosition.y.ToString(CultureInfo.InvariantCulture); }
        return v == null ? "" : " " + name + "=\"" + v + "\"";
    }

    public static GameObject Find(string path)
    {
        // A path with a slash gets a leading one, so "UIRoot/Login" is looked up from the roots as
        // "/UIRoot/Login". A bare name is searched anywhere.
        return GameObject.Find(path.Contains("/") && !path.StartsWith("/") ? "/" + path : path);
    }

    /// <summary>Carries out one typed command; false on quit.</summary>
    public static bool Command(string line, TextWriter output)
    {
        // At most three parts, so the last keeps its spaces: "type Chat/Input hello world" types
        // "hello world".
        var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        switch (parts[0])
        {
            case "quit":
                return false;
            case "show":
                output.Write(Show(parts.Length > 1 ? parts[1] : null));
                break;
            case "wait":
                // Defaults to 1 second; a malformed number throws. Example: 0.5 s at a
                // fixedDeltaTime of 0.02 gives 25 frames, each followed by a 20 ms real sleep. At
                // least one frame is always run.
                float seconds = parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 1f;
                int frames = Math.Max(1, (int)(seconds / Time.fixedDeltaTime));
                for (int i = 0; i < frames; i++) { EngineLoop.Step(); System.Threading.Thread.Sleep((int)(Time.fixedDeltaTime * 1000)); }
                break;
            case "click":
                var target = parts.Length > 1 ? Find(parts[1]) : null;
                if (target == null) output.WriteLine("no active object " + (parts.Length > 1 ? parts[1] : ""));
                else { UICamera.lastWorldPosition = target.transform.position; target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); Input.lifted = true; } // the touch lands on the object
                EngineLoop.Step();
                Input.lifted = false;
                break;
            case "press": // a finger down on the object, at screen X Y (the middle of the screen when left out)
            case "release": // the finger moves to X Y (or onto the object at PATH2) for a frame, then lifts; no move is a tap
                var touched = parts.Length > 1 ? Find(parts[1]) : null;
                if (touched == null) { output.WriteLine("no active object " + (parts.Length > 1 ? parts[1] : "")); break; }
                // Two words are screen X and Y; one word is the path of a second object.
                var at = parts.Length > 2 ? parts[2].Split(' ') : new string[0];
                var onto = at.Length == 1 ? Find(at[0]) : null;
                // The point is chosen in this order: the second object's screen position, the
                // given X Y, the finger still down from the last press, then the middle of the
                // screen.
                var point = onto != null ? (Vector2)UICamera.mainCamera.WorldToScreenPoint(onto.transform.position)
                    : at.Length == 2 ? new Vector2(float.Parse(at[0], CultureInfo.InvariantCulture), float.Parse(at[1], CultureInfo.InvariantCulture)) : Input.touch ?? new Vector2(Screen.width / 2f, Screen.height / 2f);
                // A release at the same point as its press is a tap. With no finger down, touch is
                // null and this is false.
                bool tap = Input.touch == point;
                Vector2 from = Input.touch ?? point;
                Input.touch = UICamera.lastTouchPosition = point;
                // The drag delta is the move since the press. For example, a press at (100,100)
                // released at (160,100) drags by (60,0).
                if (parts[0] == "release" && !tap) touched.SendMessage("OnDrag", point - from, SendMessageOptions.DontRequireReceiver); // NGUI sends the move
                // The move gets a frame of its own before OnPress(false) is sent.
                if (parts[0] == "release") EngineLoop.Step();
                touched.SendMessage("OnPress", parts[0] == "press", SendMessageOptions.DontRequireReceiver);
                if (parts[0] == "release" && tap) touched.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                // Releasing clears the finger, so the next press starts fresh.
                if (parts[0] == "release") { Input.touch = null; Input.lifted = true; }
                EngineLoop.Step();
                Input.lifted = false;
                break;
            case "type":
                var field = parts.Length > 1 ? Find(parts[1]) : null;
                var input = field?.GetComponent<UIInput>();
                // A frame is stepped even when no input is found.
                if (input == null) output.WriteLine("no input at " + (parts.Length > 1 ? parts[1] : ""));
                else input.value = parts.Length > 2 ? parts[2] : "";
                EngineLoop.Step();
                break;
            default:
                output.WriteLine("commands: click PATH | press PATH [X Y] | release PATH [X Y|PATH2] | type PATH TEXT | wait SECONDS | show [PATH] | quit");
                break;
        }
        return true;
    }
}
