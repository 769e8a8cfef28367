// Stand-in for the Unity engine: Input, Touch, Screen, Camera, Plane, Ray, Physics2D point tests,
// colliders, LayerMask and RectTransformUtility.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        /// <summary>The touches of the current frame, set by the host before each frame.</summary>
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Vector3 mousePosition { get; set; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static int sleepTimeout { get; set; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct Plane
    {
        Vector3 normal;
        float distance;
        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal; distance = -Vector3.Dot(inNormal, inPoint); }
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, normal), ndot = -Vector3.Dot(ray.origin, normal) - distance;
            if (Math.Abs(vdot) < 1e-6f) { enter = 0; return false; }
            enter = ndot / vdot;
            return enter > 0;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public bool orthographic = true;

        public static Camera main
        {
            get
            {
                return Engine.objects.Where(o => !o.destroyed && o.activeInHierarchy && o.tag == "MainCamera")
                    .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        float UnitsPerPixel { get { return orthographicSize * 2 / Screen.height; } }

        /// <summary>
        /// This always uses an orthographic projection from the camera's own z. It ignores the
        /// orthographic flag, the camera's rotation and the near clip plane, and the ray always
        /// points along forward. Unity takes all of these into account.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 c = transform.position;
            var origin = new Vector3(c.x + (pos.x - Screen.width / 2f) * UnitsPerPixel, c.y + (pos.y - Screen.height / 2f) * UnitsPerPixel, c.z);
            return new Ray(origin, Vector3.forward);
        }

        /// <summary>
        /// This makes the same unrotated orthographic assumption as ScreenPointToRay, whatever the
        /// orthographic flag says.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 pos)
        {
            Vector3 c = transform.position;
            return new Vector3((pos.x - c.x) / UnitsPerPixel + Screen.width / 2f, (pos.y - c.y) / UnitsPerPixel + Screen.height / 2f, pos.z - c.z);
        }
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
    }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// A bare Collider2D or any subclass that does not override this is never hit, so only
        /// BoxCollider2D takes part in point tests here.
        /// </summary>
        internal virtual bool Contains(Vector2 point) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        /// <summary>
        /// The box is axis-aligned: the transform's rotation is ignored, unlike Unity, where the
        /// collider turns with its object.
        /// </summary>
        internal override bool Contains(Vector2 point)
        {
            Vector3 s = transform.lossyScale, c = transform.position;
            float cx = c.x + offset.x * s.x, cy = c.y + offset.y * s.y;
            float hw = Math.Abs(size.x * s.x) / 2, hh = Math.Abs(size.y * s.y) / 2;
            return point.x >= cx - hw && point.x <= cx + hw && point.y >= cy - hh && point.y <= cy + hh;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics2D
    {
        /// <summary>The scripts cast along Vector3.back through the screen, so this is a point test at origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Direction and distance are never read. The first matching collider in object
            // creation order is returned, not the nearest one along a ray as in Unity.
            foreach (var go in Engine.objects.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var c in go.components)
                    if (c is Collider2D col && col.enabled && !col.destroyed && col.Contains(origin)) return new RaycastHit2D { collider = col };
            }
            return new RaycastHit2D();
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>The scripts pass a world point: true when the rect's world rectangle holds it.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Rect r = rect.rect;
            Vector3 s = rect.lossyScale, p = rect.position;
            float x0 = p.x + r.x * s.x, y0 = p.y + r.y * s.y, x1 = p.x + (r.x + r.width) * s.x, y1 = p.y + (r.y + r.height) * s.y;
            return screenPoint.x >= Math.Min(x0, x1) && screenPoint.x <= Math.Max(x0, x1) && screenPoint.y >= Math.Min(y0, y1) && screenPoint.y <= Math.Max(y0, y1);
        }
    }

    public static class Gizmos
    {
        /// <summary>
        /// This draws nothing.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
