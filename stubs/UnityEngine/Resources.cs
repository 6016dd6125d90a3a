// Part of the Unity engine stand-in: Resources.Load reads AppContext.BaseDirectory/Resources (text assets, prefab
// descriptions, art placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] data = new byte[0];
        internal TextAsset() { }

        public byte[] bytes { get { return data; } }
        public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }

    // A prefab is a text file Path.prefab: one component type name a line for the root object, "Child/Path: TypeName"
    // for a component on a child (the path's objects are created; "Child/Path:" alone makes just the object); blank
    // lines and lines starting with # are skipped. Type names resolve across the loaded assemblies, the global
    // namespace first. The prefab is an asset: its scripts don't run until it is instantiated.
    public static class Resources
    {
        static readonly string[] textExtensions = { "", ".txt", ".json", ".xml", ".csv", ".bytes", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp", ".tif", ".tiff", ".exr" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var t = systemTypeInstance;
            string key = path + "|" + t.FullName;
            if (cache.TryGetValue(key, out var cached) && cached != null) return cached;
            var files = Files(path);
            string prefab = files.FirstOrDefault(f => Ext(f) == ".prefab");
            string text = files.FirstOrDefault(f => textExtensions.Contains(Ext(f)));
            string other = files.FirstOrDefault(f => f != prefab && f != text);
            string name = Path.GetFileName(path);
            Object result = null;
            if (prefab != null && (t == typeof(Object) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
            {
                var root = LoadPrefab(Path.GetFullPath(prefab), prefab, name);
                result = t == typeof(Component) || typeof(Component).IsAssignableFrom(t) ? (Object)root.GetComponent(t) : root;
            }
            else if (text != null && (t == typeof(Object) || t == typeof(TextAsset)))
                result = new TextAsset { name = name, data = File.ReadAllBytes(text) };
            else if (t == typeof(Object) && other != null)
            {
                var ext = Ext(other);
                // A file that is neither a prefab nor text gives a blank object of the kind its
                // extension suggests, named after the path and holding none of the file's
                // contents. An unknown extension gives a Texture2D. Unity loads the asset itself.
                result = Runtime.Placeholder(imageExtensions.Contains(ext) ? typeof(Texture2D) : ext == ".mat" ? typeof(Material)
                    : ext == ".ttf" || ext == ".otf" ? typeof(Font) : typeof(Texture2D), name);
            }
            else if (t != typeof(Object) && t != typeof(TextAsset) && t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))
                result = Runtime.Placeholder(t, name);
            if (result != null) cache[key] = result;
            return result;
        }

        static GameObject LoadPrefab(string key, string file, string name)
        {
            if (cache.TryGetValue(key, out var root) && root != null) return (GameObject)root;
            GameObject go = null;
            Runtime.RunBuild(true, () =>
            {
                go = new GameObject(name);
                foreach (var raw in File.ReadAllLines(file))
                {
                    var line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    var target = go;
                    int colon = line.IndexOf(':');
                    if (colon >= 0)
                    {
                        target = ChildAt(go.transform, line.Substring(0, colon).Trim());
                        line = line.Substring(colon + 1).Trim();
                        if (line.Length == 0) continue;
                    }
                    var type = FindType(line);
                    if (type == null) Debug.LogError("Prefab " + file + ": no component type '" + line + "'");
                    else if (type != typeof(Transform)) target.AddComponent(type);
                }
            });
            cache[key] = go;
            return go;
        }

        static GameObject ChildAt(Transform root, string path)
        {
            var t = root;
            foreach (var part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var next = t.Find(part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            return t.gameObject;
        }

        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var found)) return found;
            var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try { return a.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); }
            }).Where(x => typeof(Component).IsAssignableFrom(x) && (x.FullName == name || x.Name == name)).ToList();
            found = all.FirstOrDefault(x => x.FullName == name && x.Namespace == null) ?? all.FirstOrDefault(x => x.FullName == name)
                ?? all.FirstOrDefault(x => x.Namespace == "UnityEngine") ?? all.FirstOrDefault();
            if (found != null) types[name] = found;
            return found;
        }

        static string Ext(string file) { return Path.GetExtension(file).ToLowerInvariant(); }

        // Files named path.<any extension> (or path itself), matched without regard to case when no exact match.
        static List<string> Files(string path)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            var parts = path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return new List<string>();
            foreach (var part in parts.Take(parts.Length - 1))
            {
                if (!Directory.Exists(dir)) return new List<string>();
                var next = Path.Combine(dir, part);
                dir = Directory.Exists(next) ? next
                    : Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                if (dir == null) return new List<string>();
            }
            if (!Directory.Exists(dir)) return new List<string>();
            string stem = parts[parts.Length - 1];
            var files = Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase)
                || string.Equals(Path.GetFileName(f), stem, StringComparison.OrdinalIgnoreCase)).ToList();
            return files.OrderBy(f => Path.GetFileNameWithoutExtension(f) == stem || Path.GetFileName(f) == stem ? 0 : 1).ToList();
        }

        // Every object, inactive ones and loaded assets too.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var assets = cache.Values.Distinct().SelectMany(o =>
            {
                if (!(o is GameObject root)) return new[] { o };
                return root.GetComponentsInChildren<Transform>(true).SelectMany(t => new Object[] { t.gameObject }.Concat(t.gameObject.components));
            });
            return Runtime.FindObjects(typeof(T), true).Concat(assets.Where(o => o is T && o)).Cast<T>().Distinct().ToArray();
        }

        /// <summary>
        /// Frees nothing and leaves the load cache as it is, returning an operation that is already
        /// done. Unity unloads unreferenced assets in the background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

        internal static void ClearCache() { cache.Clear(); }
    }
}
