// Stand-in for UnityEngine's runtime services: Time, Resources, SceneManager, Input, Camera, Screen, Physics2D and colliders, fed by EngineHost.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // Any path yields a new AudioClip here, even one with no asset behind it, unlike
            // Unity, which returns null when nothing is found.
            if (typeof(T) == typeof(AudioClip)) return new AudioClip(path) as T;
            GameObject prefab = EngineHost.Prefab(path);
            if (prefab == null) return null;
            if (typeof(T) == typeof(GameObject)) return prefab as T;
            return prefab.GetComponent<T>();
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static bool down, held, up;
        internal static Touch[] current = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false here, unlike Unity, which
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
    }

    public class Camera : Behaviour
    {
        static Camera s_default;
        public float orthographicSize = 5;

        public static Camera main
        {
            // Any Camera found is returned, and one is created when none exists, so this never
            // gives null, unlike Unity, which returns only a camera tagged MainCamera and null
            // otherwise.
            get
            {
                var cam = Object.FindObjectOfType<Camera>();
                if (cam) return cam;
                if (!s_default)
                {
                    EngineHost.buildingAsset = true;
                    s_default = new GameObject("Main Camera").AddComponent<Camera>();
                    EngineHost.buildingAsset = false;
                }
                return s_default;
            }
        }

        /// <summary>
        /// Treats the camera as orthographic and unrotated, unlike Unity, which applies the
        /// camera's projection mode and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((w.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
        }
    }

    public static class LayerMask
    {
        static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Interactive" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(s_names, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector2 m_size = Vector2.one;

        internal void FitToSprite()
        {
            var sr = GetComponent<SpriteRenderer>();
            if (sr != null && sr.sprite != null)
                m_size = new Vector2(sr.sprite.rect.width / sr.sprite.pixelsPerUnit, sr.sprite.rect.height / sr.sprite.pixelsPerUnit);
        }

        internal void Bounds(out Vector2 min, out Vector2 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.TransformPoint(new Vector3(offset.x, offset.y, 0));
            float hx = Math.Abs(m_size.x * s.x) / 2, hy = Math.Abs(m_size.y * s.y) / 2;
            min = new Vector2(c.x - hx, c.y - hy);
            max = new Vector2(c.x + hx, c.y + hy);
        }

        public bool OverlapPoint(Vector2 point)
        {
            Bounds(out Vector2 min, out Vector2 max);
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
        }

        internal bool HasSize()
        {
            Bounds(out Vector2 min, out Vector2 max);
            return max.x > min.x && max.y > min.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get { return m_size; } set { m_size = value; } }
    }

    public class PolygonCollider2D : Collider2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics2D
    {
        static List<Collider2D> Colliders(int layerMask)
        {
            var list = new List<Collider2D>();
            foreach (var go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var c in go.components)
                    if (c is Collider2D col && col.enabled && !col.destroyed && col.HasSize()) list.Add(col);
            }
            list.Reverse();
            return list;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point) { return OverlapPointAll(point, -1); }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask)
        {
            return Colliders(layerMask).FindAll(c => c.OverlapPoint(point)).ToArray();
        }

        /// <summary>
        /// Each hit's point is the ray origin, and hits come in reversed object order, unlike
        /// Unity, which reports the surface point and sorts hits by distance.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            var hits = new List<RaycastHit2D>();
            foreach (var col in Colliders(-1))
            {
                col.Bounds(out Vector2 min, out Vector2 max);
                if (Enters(origin, direction, min, max)) hits.Add(new RaycastHit2D { collider = col, point = origin });
            }
            return hits.ToArray();
        }

        static bool Enters(Vector2 o, Vector2 d, Vector2 min, Vector2 max)
        {
            double t0 = 0, t1 = double.PositiveInfinity;
            if (!Slab(o.x, d.x, min.x, max.x, ref t0, ref t1)) return false;
            return Slab(o.y, d.y, min.y, max.y, ref t0, ref t1);
        }

        static bool Slab(float o, float d, float min, float max, ref double t0, ref double t1)
        {
            if (Math.Abs(d) < 1e-9) return o >= min && o <= max;
            double a = (min - o) / d, b = (max - o) / d;
            if (a > b) { double tmp = a; a = b; b = tmp; }
            t0 = Math.Max(t0, a);
            t1 = Math.Min(t1, b);
            return t0 <= t1;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName); }
    }
}
