// Part of the Unity engine stand-in: rendering and physics components and art assets, which hold the values set on them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        // The first enabled camera tagged "MainCamera", else the first enabled camera.
        public static Camera main
        {
            get
            {
                var cams = Runtime.FindObjects(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).ToList();
                // Unity gives null when no enabled camera is tagged "MainCamera"; this falls back
                // to any enabled camera.
                return cams.FirstOrDefault(c => c.tag == "MainCamera") ?? cams.FirstOrDefault();
            }
        }

        float aspect { get { return (float)Screen.width / Screen.height; } }
        float halfHeight(float depth) { return orthographic ? orthographicSize : depth * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        // Viewport: (0,0) bottom left, (1,1) top right, z the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = halfHeight(local.z);
            if (Mathf.Abs(h) < 1e-6f) h = 1e-6f;
            return new Vector3(0.5f + local.x / (2f * h * aspect), 0.5f + local.y / (2f * h), local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = halfHeight(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled { get; set; } = true;
        public Material material { get { return _material ?? (_material = new Material { name = "Default-Material" }); } set { _material = value; } }

        // Seen by an enabled camera: in front of it and inside its view.
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                return Runtime.FindObjects(typeof(Camera), false).Cast<Camera>().Any(c =>
                {
                    if (!c.enabled) return false;
                    // Only the transform's position is tested, so a renderer whose pivot is off
                    // screen counts as hidden even when part of it shows; Unity tests the
                    // renderer's bounds.
                    var v = c.WorldToViewportPoint(transform.position);
                    return v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
                });
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        List<Vector3> positions = new List<Vector3>();
        public bool useWorldSpace { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public int positionCount { get { return positions.Count; } }

        public void SetVertexCount(int count)
        {
            while (positions.Count < count) positions.Add(Vector3.zero);
            if (positions.Count > count) positions.RemoveRange(count, positions.Count - count);
        }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // World-space box around the collider's volume, for the trigger messages.
        internal virtual bool GetBounds(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }

        internal bool BoxBounds(Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                var corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                var p = transform.TransformPoint(corner);
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override bool GetBounds(out Vector3 min, out Vector3 max) { return BoxBounds(center, size, out min, out max); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override bool GetBounds(out Vector3 min, out Vector3 max) { return BoxBounds(center, Vector3.one * (2 * radius), out min, out max); }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }

    public class Shader : Object
    {
        internal Shader() { }
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        // No shaders are compiled here: every name gives a (shared) shader object of that name.
        public static Shader Find(string name)
        {
            // Unity gives null for a shader name it does not know; here any name, even a misspelt
            // one, gives a shader.
            return shaders.TryGetValue(name, out var s) ? s : shaders[name] = new Shader { name = name };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;

        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out var v) ? v : Vector2.zero; }
        public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
        public Vector2 GetTextureScale(string propertyName) { return scales.TryGetValue(propertyName, out var v) ? v : new Vector2(1, 1); }

        internal override Object CloneAsset()
        {
            var m = new Material { name = name, shader = shader, color = color };
            foreach (var kv in offsets) m.offsets[kv.Key] = kv.Value;
            foreach (var kv in scales) m.scales[kv.Key] = kv.Value;
            return m;
        }
    }

    public class Sprite : Object { internal Sprite() { } }

    public class Font : Object { }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; }
    }
}
