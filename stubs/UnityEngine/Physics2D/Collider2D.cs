// Stand-in for the Unity engine's Collider2D.
namespace UnityEngine
{
    /// <summary>An axis-aligned box in the 2D world (rotation is ignored).</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Bounds bounds
        {
            get
            {
                PhysicsBox b = WorldBox();
                return new Bounds(new Vector3((b.minX + b.maxX) / 2, (b.minY + b.maxY) / 2, transform.position.z),
                                  new Vector3(b.maxX - b.minX, b.maxY - b.minY, 0));
            }
        }

        /// <summary>Casts this collider's box along direction; hits sorted by distance, own body excluded.</summary>
        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            if (!InWorld)
                return 0;
            return Physics2D.CastBox(WorldBox(), direction, distance, results, this, c => contactFilter.Accepts(c));
        }

        // The box in world space; a plain Collider2D is a point at the transform.
        internal virtual PhysicsBox WorldBox()
        {
            Vector3 p = transform.position;
            return new PhysicsBox(p.x, p.y, p.x, p.y);
        }

        // The Rigidbody2D this collider moves with: on its object or the nearest parent.
        internal Rigidbody2D Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null)
                        return rb;
                }
                return null;
            }
        }

        // Takes part in physics: enabled, on an active object, and its body (if any) simulated.
        internal bool InWorld
        {
            get
            {
                if (this == null || !enabled || !gameObject.activeInHierarchy)
                    return false;
                var rb = Body;
                return rb == null || rb.simulated;
            }
        }

        // A one-way platform: a PlatformEffector2D with useOneWay on the same object, solid only from above.
        internal bool OneWay
        {
            get
            {
                var e = GetComponent<PlatformEffector2D>();
                return e != null && e.enabled && e.useOneWay;
            }
        }
    }

    internal struct PhysicsBox
    {
        public float minX, minY, maxX, maxY;
        public PhysicsBox(float minX, float minY, float maxX, float maxY) { this.minX = minX; this.minY = minY; this.maxX = maxX; this.maxY = maxY; }
        public float Min(int axis) { return axis == 0 ? minX : minY; }
        public float Max(int axis) { return axis == 0 ? maxX : maxY; }
        public bool Overlaps(PhysicsBox o, float grow = 0)
        {
            return minX < o.maxX + grow && maxX > o.minX - grow && minY < o.maxY + grow && maxY > o.minY - grow;
        }
    }
}
