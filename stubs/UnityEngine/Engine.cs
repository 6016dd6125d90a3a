// Part of the Unity engine stand-in: Engine is the stand-in's driving API for host/ and tests (not Unity API).
using System;

namespace UnityEngine
{
    public static class Engine
    {
        // Simulated seconds per frame.
        public static float FrameTime = 1f / 60f;

        // Where Debug.Log* lines go; warnings, errors and exceptions come prefixed "Warning: ", "Error: ", "Exception: ".
        public static Action<string> LogHandler = Console.WriteLine;

        // Application.Quit() was called.
        public static bool QuitRequested { get; internal set; }

        // The builder creates the scene's root objects; SceneManager.LoadScene(name) runs it.
        public static void RegisterScene(string name, Action build) { Runtime.RegisterScene(name, build); }

        // A program restart: destroys every object (DontDestroyOnLoad ones too, with OnDisable/OnDestroy), drops
        // coroutines, invokes and pending loads, sets the clock to 0 and re-reads PlayerPrefs. Scenes stay registered.
        public static void Reset()
        {
            Runtime.Reset();
            Resources.ClearCache();
            PlayerPrefs.Load();
            QuitRequested = false;
        }

        // One frame: clock, Start of new scripts, FixedUpdate, triggers, Update, Invoke, coroutines, LateUpdate,
        // end-of-frame coroutines, pending Destroys, scene loads.
        public static void Step() { Runtime.Step(); }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Step();
        }

        public static void RunSeconds(float seconds)
        {
            double end = Time.now + seconds - 1e-6;
            while (Time.now < end) Step();
        }

        // Steps until the condition holds (true) or maxSeconds of simulated time pass (false).
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = Time.now + maxSeconds - 1e-6;
            while (!condition())
            {
                if (Time.now >= end) return false;
                Step();
            }
            return true;
        }

        // An object as a loaded scene holds it: null serialized fields are filled (see Scenes.cs). Inside a scene
        // builder its Awake/OnEnable run after the builder returns; outside one, at once.
        public static GameObject CreateSceneObject(string name, params Type[] components)
        {
            GameObject go = null;
            Runtime.RunBuild(false, () => go = new GameObject(name, components));
            return go;
        }

        public static T CreateSceneObject<T>(string name, Transform parent = null) where T : Component
        {
            T c = null;
            Runtime.RunBuild(false, () =>
            {
                var go = new GameObject(name);
                if (parent != null) go.transform.SetParent(parent, false);
                c = go.AddComponent<T>();
            });
            return c;
        }
    }
}
