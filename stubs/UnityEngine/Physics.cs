// Stand-in for the Unity engine's physics parts: no simulation; bodies and colliders keep values, collisions come from the host.
namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            get { Vector3 s = transform.lossyScale; return new Bounds(transform.position + center, new Vector3(size.x * s.x, size.y * s.y, size.z * s.z)); }
        }
    }
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
    }
    public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; }
    public class CircleCollider2D : Collider2D { public float radius { get; set; } = 0.5f; }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Vector3 point { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>Hits the first active collider whose bounds hold the ray's x and y.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            foreach (GameObject go in Host.Objects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (!(c is Collider col) || !col.enabled) continue;
                    Bounds b = col.bounds;
                    // Unity casts along the ray's direction and reports the nearest hit, but this
                    // stub ignores direction and z: the first enabled collider in host order whose
                    // bounds span the origin's x and y wins, and the point takes the bounds'
                    // center z.
                    if (ray.origin.x >= b.min.x && ray.origin.x <= b.max.x && ray.origin.y >= b.min.y && ray.origin.y <= b.max.y)
                    {
                        hitInfo = new RaycastHit { collider = col, point = new Vector3(ray.origin.x, ray.origin.y, b.center.z) };
                        return true;
                    }
                }
            }
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints { get; set; }
        public bool freezeRotation { get; set; }
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool simulated { get; set; } = true;
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            // Unity applies a force at its next physics step, but this stub changes velocity at
            // once.
            velocity += mode == ForceMode2D.Impulse ? force / mass : force * (Time.deltaTime / mass);
        }
        public void MovePosition(Vector2 position) { transform.position = new Vector3(position.x, position.y, transform.position.z); }
    }

    public struct ContactPoint2D
    {
        public ContactPoint2D(Vector2 point) { this.point = point; }
        public Vector2 point { get; set; }
    }

    /// <summary>What the host hands to OnCollisionEnter2D and the like: the other collider and the contacts.</summary>
    public class Collision2D
    {
        public Collision2D(Collider2D collider, params ContactPoint2D[] contacts) { this.collider = collider; this.contacts = contacts; }
        public Collider2D collider { get; set; }
        public ContactPoint2D[] contacts { get; set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }
}
