// Part of the Unity engine stand-in: the player loop behind Engine (object registry, lifecycle messages, frames, Destroy, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class Runtime
    {
        static readonly List<GameObject> objects = new List<GameObject>();          // live objects, creation order
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        static Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();
        internal static bool inFrame;

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed); }

        internal static void Register(GameObject go)
        {
            go.build = CurrentBuild;
            go.asset = go.build != null && go.build.asset;
            if (go.build != null) go.build.objects.Add(go);
            if (go.asset) return;
            go.sceneValue = activeScene;
            objects.Add(go);
        }

        internal static Component AddComponent(GameObject go, Type type, int depth)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform) || type == typeof(MonoBehaviour))
            {
                Debug.LogError("AddComponent: '" + type + "' can't be added to " + go.name);
                return null;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!r.m_Type0.IsAbstract && go.GetComponent(r.m_Type0) == null) AddComponent(go, r.m_Type0, depth);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            if (go.build != null) go.build.fill.Add(new KeyValuePair<Component, int>(c, depth));
            else if (c is MonoBehaviour mb) Sync(mb);
            return c;
        }

        static void Attach(GameObject go, Component c)
        {
            c.Attach(go);
            if (c is MonoBehaviour mb && !go.asset) behaviours.Add(mb);
        }

        // ---- lifecycle: Awake and OnEnable/OnDisable follow the active state -------------------------------------

        internal static void Refresh(GameObject go, bool recurse)
        {
            if (go.asset || go.build != null || go.destroyed) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) Sync(mb);
            if (recurse)
                foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject, true);
        }

        internal static void Sync(MonoBehaviour mb)
        {
            var go = mb.go;
            if (go.asset || go.build != null || mb.destroyed) return;
            if (!mb.awoken && go.activeInHierarchy)
            {
                mb.awoken = true;
                Call(mb, mb.messages.Awake);
            }
            bool want = mb.awoken && !mb.destroyed && mb.enabled && go.activeInHierarchy;
            if (want && !mb.enabledState)
            {
                mb.enabledState = true;
                Call(mb, mb.messages.OnEnable);
            }
            else if (!want && mb.enabledState)
            {
                mb.enabledState = false;
                Call(mb, mb.messages.OnDisable);
            }
            if (!go.activeInHierarchy) StopCoroutines(mb, c => true);
        }

        // ---- messages ---------------------------------------------------------------------------------------------

        internal sealed class Messages
        {
            public MethodInfo Awake, Start, Update, LateUpdate, FixedUpdate, OnEnable, OnDisable, OnDestroy,
                OnLevelWasLoaded, OnTriggerEnter, OnTriggerExit, OnPostRender;
        }
        static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        internal static Messages MessagesOf(Type t)
        {
            if (messageCache.TryGetValue(t, out var m)) return m;
            m = new Messages();
            if (typeof(MonoBehaviour).IsAssignableFrom(t))
                foreach (var f in typeof(Messages).GetFields())
                    f.SetValue(m, FindMethod(t, f.Name, f.Name == "OnLevelWasLoaded" || f.Name.StartsWith("OnTrigger") ? 1 : 0));
            return messageCache[t] = m;
        }

        // A method by name on the type or its bases (private ones too), with argCount parameters; for one argument
        // a parameterless method also serves, as in Unity's SendMessage.
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + argCount;
            if (methodCache.TryGetValue(key, out var found)) return found;
            for (int n = argCount; n >= 0 && found == null; n--)
                for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(mi => mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == n);
            return methodCache[key] = found;
        }

        // Calls a message; an exception is logged (as Unity does) and does not stop the caller.
        internal static object Call(Component target, MethodInfo m, object arg = null)
        {
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static void SendMessage(GameObject go, string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in go.components.ToArray().OfType<MonoBehaviour>())
            {
                if (c.destroyed) continue;
                var m = FindMethod(c.GetType(), methodName, 1);
                if (m == null) continue;
                received = true;
                Call(c, m, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- the frame ------------------------------------------------------------------------------------------

        static bool Running(MonoBehaviour mb) { return !mb.destroyed && mb.enabledState; }

        internal static void Step()
        {
            inFrame = true;
            try
            {
                Time.Advance(Engine.FrameTime);
                foreach (var mb in behaviours.ToArray())
                    if (Running(mb) && !mb.started)
                    {
                        mb.started = true;
                        if (Call(mb, mb.messages.Start) is IEnumerator routine && Running(mb)) mb.StartCoroutine(routine);
                    }
                // FixedUpdate runs exactly once a frame, just before Update, whatever the frame
                // time. Unity calls it zero or more times a frame to keep a fixed timestep.
                Phase(m => m.FixedUpdate);
                Triggers();
                Phase(m => m.Update);
                RunInvokes();
                RunCoroutines(false);
                Phase(m => m.LateUpdate);
                // The frame is drawn: each enabled camera's scripts hear OnPostRender.
                foreach (var mb in behaviours.ToArray())
                    if (mb.messages.OnPostRender != null && mb.started && Running(mb) && mb.go.GetComponent(typeof(Camera)) is Camera cam && cam.enabled)
                        Call(mb, mb.messages.OnPostRender);
                RunCoroutines(true);
                ProcessDestroys();
                TickSceneLoads();
                objects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            }
            finally { inFrame = false; }
        }

        static void Phase(Func<Messages, MethodInfo> message)
        {
            foreach (var mb in behaviours.ToArray())
            {
                var m = message(mb.messages);
                if (m != null && mb.started && Running(mb)) Call(mb, m);
            }
        }

        // Trigger messages: while the volumes of two enabled colliders overlap (one of them on an object whose
        // scripts have OnTriggerEnter/OnTriggerExit), both objects get OnTriggerEnter once, then OnTriggerExit.
        static void Triggers()
        {
            // Pairs are found from overlapping axis-aligned bounds alone, and neither a collider's
            // isTrigger setting nor any Rigidbody is checked. So two plain colliders also raise
            // these messages, which Unity sends only when at least one collider is a trigger and
            // one of them has a Rigidbody.
            var listeners = behaviours.Where(b => !b.destroyed && b.go.activeInHierarchy && (b.messages.OnTriggerEnter != null || b.messages.OnTriggerExit != null))
                .SelectMany(b => b.go.components.OfType<Collider>()).Distinct().ToList();
            var now = new Dictionary<long, Collider[]>();
            if (listeners.Count > 0)
            {
                var colliders = LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).ToList();
                foreach (var a in listeners)
                {
                    if (!a.enabled || !a.GetBounds(out var amin, out var amax)) continue;
                    foreach (var b in colliders)
                    {
                        if (b.go == a.go || !b.enabled || !b.GetBounds(out var bmin, out var bmax)) continue;
                        if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
                        var pair = a.GetInstanceID() < b.GetInstanceID() ? new[] { a, b } : new[] { b, a };
                        now[((long)pair[0].GetInstanceID() << 32) | (uint)pair[1].GetInstanceID()] = pair;
                    }
                }
            }
            foreach (var kv in now.Where(kv => !touching.ContainsKey(kv.Key)).ToList()) TriggerMessage(kv.Value, true);
            foreach (var kv in touching.Where(kv => !now.ContainsKey(kv.Key)).ToList()) TriggerMessage(kv.Value, false);
            touching = now;
        }

        static void TriggerMessage(Collider[] pair, bool enter)
        {
            for (int i = 0; i < 2; i++)
            {
                var self = pair[i]; var other = pair[1 - i];
                if (self.destroyed || other.destroyed) continue;
                foreach (var mb in self.go.components.OfType<MonoBehaviour>().ToArray())
                    if (mb.awoken && !mb.destroyed)
                        Call(mb, enter ? mb.messages.OnTriggerEnter : mb.messages.OnTriggerExit, other);
            }
        }

        // ---- Destroy ----------------------------------------------------------------------------------------------

        // Destroy takes effect at the end of the frame (after t seconds when given), as in Unity.
        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
        }

        static void ProcessDestroys()
        {
            var due = pendingDestroys.Where(p => p.Value <= Time.now + 1e-9).ToList();
            pendingDestroys.RemoveAll(p => p.Value <= Time.now + 1e-9);
            foreach (var p in due) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go) DestroyHierarchy(go);
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the game object instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.enabledState) { mb.enabledState = false; Call(mb, mb.messages.OnDisable); }
                    if (mb.awoken) Call(mb, mb.messages.OnDestroy);
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyHierarchy(GameObject root)
        {
            var all = new List<GameObject>();
            Collect(root, all);
            var scripts = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in scripts)
                if (mb.enabledState && !mb.destroyed) { mb.enabledState = false; Call(mb, mb.messages.OnDisable); }
            foreach (var mb in scripts)
                if (mb.awoken && !mb.destroyed) Call(mb, mb.messages.OnDestroy);
            foreach (var g in all)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            root.transform.Detach();
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var child in go.transform.children) Collect(child.gameObject, all);
        }

        // ---- Instantiate ------------------------------------------------------------------------------------------

        internal static Object Clone(Object original, Action<GameObject> place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var clone = CloneObject(src, map);
            clone.name = src.name + "(Clone)";
            // As in Unity, a clone made without a place stands where the original stands in the world.
            if (place == null) { clone.transform.position = src.transform.position; clone.transform.rotation = src.transform.rotation; }
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform)) Object.CopyFields(c, kv.Value, map, typeof(Component));
            place?.Invoke(clone);
            foreach (var kv in map)
                if (kv.Value is GameObject g && g.build == null) Refresh(g, false);
            return map[original];
        }

        static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                CloneObject(child.gameObject, map).transform.SetParent(go.transform, false, false);
            }
            return go;
        }

        // ---- finding ----------------------------------------------------------------------------------------------

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in LiveObjects().ToList())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System")) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        // ---- restart ----------------------------------------------------------------------------------------------

        internal static void Reset()
        {
            pendingScene = null;
            loading = false;
            sceneLoads.Clear();
            builds.Clear();
            for (int pass = 0; pass < 5 && LiveObjects().Any(); pass++)
                foreach (var go in LiveObjects().Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            touching.Clear();
            activeScene = new SceneManagement.Scene(++sceneHandles, "", -1);
            Time.Reset();
        }
    }
}
