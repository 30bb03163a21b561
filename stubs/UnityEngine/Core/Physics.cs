// Stands in for Unity's colliders, Physics and Physics2D raycasts, Camera, Canvas and CanvasGroup.
namespace UnityEngine
{
    public class Collider : Component { }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The axis-aligned box around the collider's eight corners in the world.</summary>
        internal Bounds WorldBounds()
        {
            var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size, new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f))));
            return b;
        }
    }

    /// <summary>A 2D collider covering its RectTransform's rectangle.</summary>
    public class Collider2D : Behaviour { }

    public class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>The nearest box collider of the scene on the mask's layers that the ray meets within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool hit = false;
            foreach (var c in Object.FindAll<BoxCollider>())
            {
                var b = c.WorldBounds();
                float d;
                if (((1 << c.gameObject.layer) & layerMask) == 0 || !b.IntersectRay(ray, out d) || d > maxDistance || (hit && d >= hitInfo.distance)) continue;
                var p = ray.GetPoint(d);
                hitInfo = new RaycastHit { point = p, distance = d, normal = Normal(b, p), collider = c };
                hit = true;
            }
            return hit;
        }

        // The outward normal of the box face nearest to the point.
        static Vector3 Normal(Bounds b, Vector3 p)
        {
            float[] gaps = { p.x - b.min.x, b.max.x - p.x, p.y - b.min.y, b.max.y - p.y, p.z - b.min.z, b.max.z - p.z };
            int k = 0;
            for (int i = 1; i < 6; i++) if (gaps[i] < gaps[k]) k = i;
            var n = new float[3];
            n[k / 2] = k % 2 == 0 ? -1 : 1;
            return new Vector3(n[0], n[1], n[2]);
        }
    }

    public class Physics2D
    {
        /// <summary>The first enabled 2D collider whose rectangle holds the origin (taken as a world point).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            foreach (var c in Object.FindAll<Collider2D>())
            {
                var rt = c.transform as RectTransform;
                if (c.enabled && rt != null && rt.rect.Contains(rt.InverseTransformPoint(origin))) return new RaycastHit2D { collider = c };
            }
            return default(RaycastHit2D);
        }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float orthographicSize = 5;
        public RenderTexture targetTexture;

        /// <summary>The enabled camera tagged MainCamera, else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in FindAll<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        float TanHalfFov { get { return Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        static float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = 2 * position.x / Screen.width - 1, y = 2 * position.y / Screen.height - 1;
            return new Ray(transform.position, transform.rotation * new Vector3(x * TanHalfFov * Aspect, y * TanHalfFov, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = v.x / (v.z * TanHalfFov * Aspect), y = v.y / (v.z * TanHalfFov);
            return new Vector3((x + 1) / 2 * Screen.width, (y + 1) / 2 * Screen.height, v.z);
        }
    }

    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Component
    {
        public float alpha = 1;
    }
}
