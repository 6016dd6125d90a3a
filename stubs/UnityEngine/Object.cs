// Part of the Unity engine stand-in: UnityEngine.Object (Unity's null rules, Destroy, Instantiate, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string _name = "";
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }
        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // A destroyed object compares equal to null, as in Unity.
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
        public override int GetHashCode() { return id; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) Runtime.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) Runtime.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (IsNull(go)) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.dontDestroyOnLoad = true;
        }

        public static Object Instantiate(Object original) { return Runtime.Clone(original, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Runtime.Clone(original, go => { go.transform.position = position; go.transform.rotation = rotation; });
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Runtime.Clone(original, null); }

        public static T FindObjectOfType<T>() where T : Object { return Runtime.FindObjects(typeof(T), false).Cast<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Runtime.FindObjects(typeof(T), false).Cast<T>().ToArray(); }

        // Instantiate: a fresh instance (constructor and field initialisers run) takes the original's serialized
        // fields (public or [SerializeField], as Unity copies them; all fields of the engine's own components).
        // References into the cloned hierarchy are remapped to the clones; lists, arrays and [Serializable]
        // objects are copied; delegates and other containers keep the fresh instance's value.
        internal virtual Object CloneAsset()
        {
            // Unlike Unity, which copies only serialized data when instantiating an object that is
            // not a GameObject or component, this stub copies every field shallowly, private and
            // non-serialized ones included.
            var copy = (Object)MemberwiseClone();
            copy.id = ++nextId;
            return copy;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, Type stopAt)
        {
            for (var t = from.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true) && t.Assembly != typeof(Object).Assembly) continue;
                    if (CopyValue(f.GetValue(from), f.FieldType, map, out var copy)) f.SetValue(to, copy);
                }
        }

        static bool CopyValue(object v, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = v;
            if (v == null || v is string || type.IsValueType) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) copy = m; return true; }
            if (v is Array arr && arr.Rank == 1)
            {
                var et = arr.GetType().GetElementType();
                var na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) { CopyValue(arr.GetValue(i), et, map, out var e); na.SetValue(e, i); }
                copy = na;
                return true;
            }
            var vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = vt.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)v) { CopyValue(item, et, map, out var e); nl.Add(e); }
                copy = nl;
                return true;
            }
            if (Runtime.IsSerializableClass(vt))
            {
                copy = Activator.CreateInstance(vt, true);
                CopyFields(v, copy, map, null);
                return true;
            }
            return false;
        }
    }
}
