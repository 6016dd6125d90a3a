// Part of the Unity engine stand-in: scenes (registry, loading, SceneManager) and the building of scene objects
// and prefabs with their serialized references filled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static partial class Runtime
    {
        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static int sceneHandles = 1;
        internal static Scene activeScene = new Scene(1, "", -1);
        internal static string pendingScene;
        static bool loading;
        static readonly List<KeyValuePair<AsyncOperation, string>> sceneLoads = new List<KeyValuePair<AsyncOperation, string>>();

        internal static void RegisterScene(string name, Action build)
        {
            if (!sceneNames.Contains(name)) sceneNames.Add(name);
            sceneBuilders[name] = build;
        }

        // In a frame (or while a scene loads) the load happens at the end of it, as Unity loads "in the next
        // frame"; outside one, at once.
        internal static void LoadScene(string name)
        {
            pendingScene = name;
            if (!inFrame && !loading) FlushPendingScene();
        }

        static void FlushPendingScene()
        {
            while (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadSceneNow(name);
            }
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            sceneLoads.Add(new KeyValuePair<AsyncOperation, string>(op, name));
            return op;
        }

        // Called at the end of each frame: an asynchronous load shows progress over three frames, then loads.
        static void TickSceneLoads()
        {
            foreach (var kv in sceneLoads.ToList())
            {
                var op = kv.Key;
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress < 0.9f) continue;
                sceneLoads.Remove(kv);
                LoadSceneNow(kv.Value);
                op.progress = 1f;
                op.isDone = true;
            }
            FlushPendingScene();
        }

        static void LoadSceneNow(string name)
        {
            if (!sceneBuilders.TryGetValue(name, out var builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            loading = true;
            try
            {
                foreach (var go in LiveObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToList()) DestroyNow(go);
                activeScene = new Scene(++sceneHandles, name, sceneNames.IndexOf(name));
                RunBuild(false, builder);
                foreach (var mb in behaviours.ToArray())
                    if (mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, mb.messages.OnLevelWasLoaded, activeScene.buildIndex);
            }
            finally { loading = false; }
        }

        // ---- building: scene objects and prefabs ------------------------------------------------------------------

        internal sealed class Build
        {
            internal bool asset;
            internal readonly List<GameObject> objects = new List<GameObject>();
            internal readonly List<KeyValuePair<Component, int>> fill = new List<KeyValuePair<Component, int>>();
        }
        static readonly Stack<Build> builds = new Stack<Build>();
        static Build CurrentBuild { get { return builds.Count > 0 ? builds.Peek() : null; } }
        const int MaxDepth = 3, MaxNesting = 6;

        // Runs make with the objects it creates held back from Awake; then fills their null serialized fields and,
        // for a scene (not an asset), runs Awake/OnEnable in creation order.
        internal static void RunBuild(bool asset, Action make)
        {
            if (CurrentBuild != null && CurrentBuild.asset == asset) { make(); return; }
            var b = new Build { asset = asset };
            builds.Push(b);
            try
            {
                try { make(); }
                catch (Exception e) { Debug.LogException(e); }
                for (int i = 0; i < b.fill.Count; i++)
                    if (!b.fill[i].Key.destroyed) FillFields(b.fill[i].Key, b.fill[i].Key.transform, b.fill[i].Value, 0);
            }
            finally { builds.Pop(); }
            foreach (var go in b.objects) go.build = null;
            if (!asset)
                foreach (var go in b.objects) Refresh(go, false);
        }

        static void FillFields(object target, Transform owner, int depth, int nesting)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var v = MakeValue(f.FieldType, f.Name, owner, depth, nesting);
                if (v != null) f.SetValue(target, v);
            }
        }

        static object MakeValue(Type t, string name, Transform owner, int depth, int nesting)
        {
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (depth >= MaxDepth || t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
                // A child that the scene or prefab file names after the field is the one it holds.
                var held = owner.Find(name);
                if (held != null)
                    return t == typeof(GameObject) ? held.gameObject : t == typeof(Transform) ? held
                        : (object)held.gameObject.GetComponent(t) ?? AddComponent(held.gameObject, t, depth + 1);
                // An unassigned GameObject or Component field with no matching child gets a new
                // child object named after the field, carrying the needed component, up to
                // MaxDepth levels of such creation. In Unity an unassigned reference stays null.
                var go = new GameObject(name);
                go.transform.SetParent(owner, false, false);
                if (t == typeof(GameObject)) return go;
                return t == typeof(Transform) ? go.transform : AddComponent(go, t, depth + 1);
            }
            // An unassigned asset field, such as a material or texture, gets a blank placeholder
            // named after the field, where Unity leaves it null.
            if (typeof(Object).IsAssignableFrom(t)) return Placeholder(t, name);
            if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (nesting < MaxNesting && IsSerializableClass(t))
            {
                var o = Activator.CreateInstance(t, true);
                FillFields(o, owner, depth, nesting + 1);
                return o;
            }
            return null;
        }

        // A blank stand-in for art (material, texture, sprite, font ...).
        internal static Object Placeholder(Type t, string name)
        {
            Object o = null;
            if (t == typeof(Texture) || t == typeof(Texture2D)) o = new Texture2D(2, 2);
            else if (t != typeof(Object) && !t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                o = (Object)Activator.CreateInstance(t, true);
            if (o != null) o.name = name;
            return o;
        }

        static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

        // Public or [SerializeField] instance fields (not readonly, not [NonSerialized]) of the game's classes.
        static FieldInfo[] SerializedFields(Type type)
        {
            if (serializedFields.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)));
            return serializedFields[type] = list.ToArray();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly int handle;
        readonly string sceneName;
        readonly int index;
        internal Scene(int handle, string name, int buildIndex) { this.handle = handle; sceneName = name; index = buildIndex; }
        internal static readonly Scene dontDestroyOnLoadScene = new Scene(-1, "DontDestroyOnLoad", -1);

        public string name { get { return sceneName; } }
        public int buildIndex { get { return index; } }
        public bool IsValid() { return handle != 0; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return Runtime.activeScene; }
        public static void LoadScene(string sceneName) { Runtime.LoadScene(sceneName); }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}
