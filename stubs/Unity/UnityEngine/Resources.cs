// Stand-in for UnityEngine.Resources, TextAsset and AssetBundle: art comes back as blank placeholders, prefabs get the
// scripts data/prefabs.json lists for them, text from data/Resources, and a bundle is just its bytes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static Dictionary<string, string[]> prefabs;
        static GameObject holder;

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>
        /// Without a type, this stub loads a GameObject, while Unity returns whatever asset lies at
        /// the path.
        /// </summary>
        public static Object Load(string path) { return Load(path, typeof(GameObject)); }

        public static Object Load(string path, Type type)
        {
            var key = type.FullName + ":" + path;
            // A path with no asset still gives a new blank object here, while Unity's
            // Resources.Load returns null.
            if (!loaded.TryGetValue(key, out var o) || o == null) loaded[key] = o = Create(path, type);
            return o;
        }

        /// <summary>
        /// This unloads nothing and is done at once, unlike Unity's.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

        static string Data(string name)
        {
            return Application.Settings.TryGetValue("dataFolder", out var d) ? Path.Combine(d, name) : name;
        }

        static Object Create(string path, Type type)
        {
            if (type == typeof(GameObject)) return Prefab(path);
            if (typeof(Component).IsAssignableFrom(type)) return Blank(path).AddComponent(type);
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = path;
            if (asset is TextAsset t)
            {
                var dir = Data(Path.Combine("Resources", Path.GetDirectoryName(path)));
                var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                if (file != null) t.bytes = File.ReadAllBytes(file);
            }
            return asset;
        }

        /// <summary>An object that is not in the scene: a child of an inactive holder, so its scripts do not run.</summary>
        static GameObject Blank(string name)
        {
            if (holder == null) { holder = new GameObject("Resources"); holder.SetActive(false); }
            var go = new GameObject(name);
            go.transform.SetParent(holder.transform, false);
            return go;
        }

        static GameObject Prefab(string path)
        {
            var go = Blank(path.Substring(path.LastIndexOf('/') + 1));
            loaded[typeof(GameObject).FullName + ":" + path] = go;
            if (Prefabs().TryGetValue(path, out var types))
            {
                var kept = new Dictionary<string, object>(byField); // what the prefab fills does not stand for the scene's objects
                foreach (var spec in types) Add(go, spec, null); // "Type field=value ...", as in scene.json
                byField.Clear();
                foreach (var e in kept) byField[e.Key] = e.Value;
                go.SetActive(true);
            }
            return go;
        }

        static Dictionary<string, string[]> Prefabs()
        {
            if (prefabs == null) prefabs = Json("prefabs.json");
            return prefabs;
        }

        static Dictionary<string, string[]> Json(string name)
        {
            return File.Exists(Data(name))
                ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(Data(name)))
                : new Dictionary<string, string[]>();
        }

        /// <summary>A type by name, in any loaded assembly (not Unity API; the host uses it too).</summary>
        public static Type FindType(string name)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
                if (t != null) return t;
            }
            throw new TypeLoadException("unknown type: " + name);
        }

        /// <summary>What a scene or prefab would have set (not Unity API; the host calls it too). A null reference field of a
        /// game script gets the prefab that data/prefabs.json lists as "Class.field"; else a script of its type above it in
        /// the hierarchy; else a blank child named after the field, carrying what data/scene.json lists for "Class.field"
        /// ("../Type" goes on a parent made for it; "=Class.field" is the object filled for that field; "^" is the script's own
        /// object, what follows it going on that object; "at=Path" puts it under that path of the script's object). A blank game script's own fields are filled the same way.</summary>
        public static void FillReferences(Component c)
        {
            FillReferences(c, 0);
            // "=Class.field" of a field filled later on: set once the whole script is filled
            foreach (var (f, owner, key, from) in later.ToArray())
                if (byField.TryGetValue(from, out var same))
                {
                    byField[key] = Set(f, owner, same is GameObject g ? g.transform : ((Component)same).transform);
                    later.Remove((f, owner, key, from));
                }
        }

        static readonly List<(FieldInfo, Component, string, string)> later = new List<(FieldInfo, Component, string, string)>();

        /// <summary>A new scene: what was filled for the last one no longer stands.</summary>
        internal static void Reset() { byField.Clear(); filled.Clear(); later.Clear(); }

        static Dictionary<string, string[]> scene;
        static readonly Dictionary<string, object> byField = new Dictionary<string, object>();

        static readonly HashSet<Component> filled = new HashSet<Component>();

        static void FillReferences(Component c, int depth)
        {
            if (scene == null) scene = Json("scene.json");
            if (!filled.Add(c)) return;
            foreach (var f in Cloner.SerializedFields(c.GetType()))
            {
                var ft = f.FieldType;
                if (f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                var key = f.DeclaringType.Name + "." + f.Name;
                if (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { FillList(c, f, key); continue; }
                if (f.GetValue(c) != null) continue;
                if (ft != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract)) continue;
                if (Prefabs().ContainsKey(key)) { Set(f, c, ((GameObject)Load(key)).transform); continue; }
                var up = ft == typeof(GameObject) || ft == typeof(Transform) ? null : Above(c.transform.parent, ft);
                if (up != null) { f.SetValue(c, up); continue; }
                var child = c.transform.Find(f.Name);
                if (child != null) { Set(f, c, child); continue; }
                var parent = c.transform;
                scene.TryGetValue(key, out var extras);
                extras = extras ?? new string[0];
                if (extras.Contains("none")) continue; // the scene leaves it empty
                if (extras.Length > 0 && extras[0] == "^") { byField[key] = Set(f, c, c.transform); foreach (var e in extras.Skip(1)) Add(c.gameObject, e, c); continue; } // the script's own object, with what follows
                if (extras.Length == 1 && extras[0].StartsWith("=") && byField.TryGetValue(extras[0].Substring(1), out var same))
                {
                    byField[key] = Set(f, c, same is GameObject g ? g.transform : ((Component)same).transform);
                    continue;
                }
                if (extras.Length == 1 && extras[0].StartsWith("=")) { later.Add((f, c, key, extras[0].Substring(1))); continue; }
                foreach (var e in extras.Where(e => e.StartsWith("at="))) parent = Child(c.transform, e.Substring(3)); // under another object of the script
                if (extras.Any(e => e.StartsWith("../")))
                {
                    parent = new GameObject(f.Name + "Parent").transform;
                    parent.SetParent(c.transform, false);
                    foreach (var e in extras.Where(e => e.StartsWith("../"))) Add(parent.gameObject, e.Substring(3), c);
                }
                child = new GameObject(f.Name).transform;
                child.SetParent(parent, false);
                foreach (var e in extras.Where(e => !e.StartsWith("../") && !e.StartsWith("at="))) Add(child.gameObject, e, c);
                // a panel of the game's own that the scene holds stays closed until the code opens it
                bool panel = ft.Assembly != typeof(Object).Assembly && typeof(MonoBehaviour).IsAssignableFrom(ft);
                if (panel && depth == 0 && !extras.Contains("active")) child.gameObject.SetActive(false);
                var value = byField[key] = Set(f, c, child);
                if (panel && depth < 3) FillReferences((Component)value, depth + 1);
            }
            // objects of the scene that no field holds (buttons): "Class.Path" where Path is not a field
            var type = c.GetType().Name + ".";
            foreach (var e in scene.Where(e => e.Key.StartsWith(type) && c.GetType().GetField(e.Key.Substring(type.Length), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null))
                foreach (var spec in e.Value) Add(Child(c.transform, e.Key.Substring(type.Length)).gameObject, spec, c);
        }

        /// <summary>The object at a path of names under t, made where it is missing.</summary>
        static Transform Child(Transform t, string path)
        {
            foreach (var name in path.Split('/'))
            {
                var next = t.Find(name);
                if (next == null) { next = new GameObject(name).transform; next.SetParent(t, false); }
                t = next;
            }
            return t;
        }

        /// <summary>A serialized list or array is never null; data/scene.json's "[N]" gives it N elements, blank
        /// children for objects and components (or its entries are the elements' paths under the script's object).</summary>
        static void FillList(Component c, FieldInfo f, string key)
        {
            var ft = f.FieldType;
            var et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
            int n = 0;
            if (scene.TryGetValue(key, out var spec) && spec.Length > 0 && spec[0].StartsWith("[")) n = int.Parse(spec[0].Trim('[', ']'));
            bool paths = spec != null && (spec.Length == 0 || !spec[0].StartsWith("[")); // or the paths of its elements
            if (paths) n = spec.Length;
            var list = (IList)f.GetValue(c);
            if (list != null && list.Count >= n) return;
            if (ft.IsArray) list = Array.CreateInstance(et, n);
            else if (list == null) list = (IList)Activator.CreateInstance(ft);
            for (int i = ft.IsArray ? 0 : list.Count; i < n; i++)
            {
                object v = et.IsValueType ? Activator.CreateInstance(et) : null;
                if (et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et) && !et.IsAbstract)
                {
                    var go = paths ? Child(c.transform, spec[i]).gameObject : new GameObject(f.Name + i);
                    if (!paths) go.transform.SetParent(c.transform, false);
                    v = et == typeof(GameObject) ? go : et == typeof(Transform) ? go.transform : (object)(go.GetComponent(et) ?? go.AddComponent(et));
                    if (v is MonoBehaviour m && et.Assembly != typeof(Object).Assembly) FillReferences(m, 1); // a script of the game's own: its fields too
                }
                if (ft.IsArray) list[i] = v; else list.Add(v);
            }
            f.SetValue(c, list);
        }

        /// <summary>Adds "Type field=value ...", as the scene sets it; the value ^ is the object of the script that holds the field
        /// (a Vector3 is "x,y,z").
        /// "active" or "inactive" sets the object so ("none" on a field: the scene leaves it empty).</summary>
        static void Add(GameObject go, string spec, Component owner)
        {
            if (spec == "active" || spec == "inactive") { go.SetActive(spec == "active"); return; }
            var parts = spec.Split(' ');
            var added = go.GetComponent(FindType(parts[0])) ?? go.AddComponent(FindType(parts[0])); // a list's element may have it
            foreach (var p in parts.Skip(1))
            {
                var kv = p.Split('=');
                var f = added.GetType().GetField(kv[0]);
                f.SetValue(added, kv[1] == "^" ? (object)owner.gameObject : f.FieldType == typeof(Vector3) ? Vec(kv[1]) : Convert.ChangeType(kv[1], f.FieldType));
            }
            // a script of the game's own on an object of the scene: a panel, closed until the code opens it, its fields filled
            if (added is MonoBehaviour && added.GetType().Assembly != typeof(Object).Assembly) { go.SetActive(false); FillReferences(added); }
        }

        /// <summary>"x,y,z", as a Vector3 field is written in data/scene.json (e.g. "Transform localPosition=-88,353,0").</summary>
        static object Vec(string v)
        {
            var n = v.Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(n[0], n[1], n[2]);
        }

        static Component Above(Transform t, Type type)
        {
            for (; t != null; t = t.parent)
            {
                var x = t.gameObject.GetComponent(type);
                if (x != null) return x;
            }
            return null;
        }

        static object Set(FieldInfo f, Component c, Transform t)
        {
            var ft = f.FieldType;
            object v = ft == typeof(GameObject) ? t.gameObject : ft == typeof(Transform) ? t : t.GetComponent(ft) ?? t.gameObject.AddComponent(ft);
            f.SetValue(c, v);
            return v;
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; } = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public class AssetBundle : Object
    {
        byte[] data;
        Object main;

        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return new AssetBundle { data = binary }; }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            // This is done at once, where Unity's request completes over later frames.
            return new AssetBundleCreateRequest { assetBundle = CreateFromMemoryImmediate(binary), isDone = true };
        }

        /// <summary>A texture if the bytes are a PNG or JPEG image, else a TextAsset holding them.</summary>
        public Object mainAsset
        {
            get
            {
                if (ReferenceEquals(main, null))
                {
                    var tex = new Texture2D(0, 0);
                    main = tex.LoadImage(data) ? tex : (Object)new TextAsset { bytes = data };
                }
                return main;
            }
        }

        public Object[] LoadAllAssets() { return new[] { mainAsset }; }

        /// <summary>
        /// The argument is ignored here; in Unity, true also destroys the objects loaded from the
        /// bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}
