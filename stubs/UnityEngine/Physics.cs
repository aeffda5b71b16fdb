// Stand-in for the engine's colliders and physics queries. No physics runs: colliders keep their shape,
// PolygonCollider2D.OverlapPoint really tests its polygon, and raycasts hit nothing.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public sealed class PhysicsMaterial2D : Object { }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        private Vector2[] _points = new Vector2[0];

        /// <summary>The outline in the object's local space, before offset.</summary>
        public Vector2[] points
        {
            get { return (Vector2[])_points.Clone(); }
            set { _points = (Vector2[])(value ?? new Vector2[0]).Clone(); }
        }

        /// <summary>Whether a world point lies inside the outline (even-odd rule); a disabled collider takes no part.</summary>
        public bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled || _points.Length < 3) return false;
            Vector3 localPoint = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            Vector2 p = new Vector2(localPoint.x, localPoint.y) - offset;
            bool inside = false;
            for (int i = 0, j = _points.Length - 1; i < _points.Length; j = i++)
            {
                Vector2 a = _points[i], b = _points[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return false; }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
