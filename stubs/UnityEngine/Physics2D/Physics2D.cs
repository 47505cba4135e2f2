// Stand-in for the Unity engine's Physics2D: queries and the physics step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Axis-aligned boxes only, no rotation, friction or bounce. Each physics step (after
    /// FixedUpdate) moves the bodies, then sends the trigger and collision messages.
    /// </summary>
    public class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

        // Gap kept between a body and what stops it (as the engine's default contact offset).
        internal const float Skin = 0.01f;

        private static List<(Collider2D a, Collider2D b)> triggerPairs = new List<(Collider2D, Collider2D)>();
        private static List<(Collider2D a, Collider2D b)> contactPairs = new List<(Collider2D, Collider2D)>();

        /// <summary>The first collider (triggers included) of the mask that the ray meets within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D best = default(RaycastHit2D);
            float bestT = float.PositiveInfinity;
            foreach (var c in Colliders())
            {
                if (((layerMask >> c.gameObject.layer) & 1) == 0)
                    continue;
                float t; int axis;
                if (RayBox(origin, dir, c.WorldBox(), distance, out t, out axis) && t < bestT)
                {
                    bestT = t;
                    best = Hit(c, origin + dir * t, dir, axis, t);
                }
            }
            return best;
        }

        /// <summary>Casts a box (angle ignored) along direction; hits sorted by distance.</summary>
        public static int BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            float hx = Math.Abs(size.x) / 2, hy = Math.Abs(size.y) / 2;
            var box = new PhysicsBox(origin.x - hx, origin.y - hy, origin.x + hx, origin.y + hy);
            return CastBox(box, direction, distance, results, null, c => contactFilter.Accepts(c));
        }

        internal static int CastBox(PhysicsBox box, Vector2 direction, float distance, RaycastHit2D[] results, Collider2D self, Func<Collider2D, bool> accept)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            Rigidbody2D selfBody = self != null ? self.Body : null;
            float hx = (box.maxX - box.minX) / 2, hy = (box.maxY - box.minY) / 2;
            var center = new Vector2(box.minX + hx, box.minY + hy);
            foreach (var c in Colliders())
            {
                if (c == self || (selfBody != null && c.Body == selfBody) || !accept(c))
                    continue;
                PhysicsBox o = c.WorldBox();
                // The box's sweep is a ray from its centre against the other box grown by its half size.
                var grown = new PhysicsBox(o.minX - hx, o.minY - hy, o.maxX + hx, o.maxY + hy);
                float t; int axis;
                if (!RayBox(center, dir, grown, distance, out t, out axis))
                    continue;
                Vector2 at = center + dir * t;
                var hit = Hit(c, at, dir, axis, t);
                if (axis >= 0)
                    hit._point = axis == 0 ? new Vector2(hit._normal.x > 0 ? o.maxX : o.minX, Clamp(at.y, o.minY, o.maxY))
                                           : new Vector2(Clamp(at.x, o.minX, o.maxX), hit._normal.y > 0 ? o.maxY : o.minY);
                hits.Add(hit);
            }
            hits.Sort((p, q) => p._distance.CompareTo(q._distance));
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; ++i)
                results[i] = hits[i];
            return n;
        }

        // axis = the face the ray enters through (0 x, 1 y), -1 when the origin starts inside.
        private static RaycastHit2D Hit(Collider2D c, Vector2 point, Vector2 dir, int axis, float t)
        {
            Vector2 n = dir * -1;
            if (axis == 0) n = new Vector2(dir.x > 0 ? -1 : 1, 0);
            if (axis == 1) n = new Vector2(0, dir.y > 0 ? -1 : 1);
            return new RaycastHit2D { _collider = c, _point = point, _normal = n, _distance = t };
        }

        // Slab test; a ray grazing an edge does not hit, one starting inside hits at 0.
        private static bool RayBox(Vector2 o, Vector2 d, PhysicsBox b, float maxT, out float t, out int axis)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            axis = -1;
            t = 0;
            for (int a = 0; a < 2; ++a)
            {
                float oa = a == 0 ? o.x : o.y, da = a == 0 ? d.x : d.y;
                if (da == 0)
                {
                    if (oa <= b.Min(a) || oa >= b.Max(a))
                        return false;
                    continue;
                }
                float t1 = (b.Min(a) - oa) / da, t2 = (b.Max(a) - oa) / da;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) { tmin = t1; axis = a; }
                tmax = Math.Min(tmax, t2);
            }
            if (tmin > tmax || tmax <= 0 || tmin > maxT)
                return false;
            if (tmin <= 0)
            {
                axis = tmin == 0 ? axis : -1;
                tmin = 0;
            }
            t = tmin;
            return true;
        }

        private static float Clamp(float v, float lo, float hi) { return v < lo ? lo : v > hi ? hi : v; }

        internal static bool LayersCollide(int a, int b)
        {
            return LayerMask.LayersCollide(a, b);
        }

        // The step runs in each fixed step, after FixedUpdate.
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            Engine.FixedStep += Step;
        }

        // The live components of type T, in object creation order.
        internal static List<T> Live<T>() where T : Component
        {
            var list = new List<T>();
            foreach (GameObject go in Engine.AllLiveObjects)
                foreach (Component c in go.m_Components)
                    if (c is T t && !c.m_Destroyed)
                        list.Add(t);
            return list;
        }

        // The colliders taking part in physics now.
        internal static List<Collider2D> Colliders()
        {
            return Live<Collider2D>().FindAll(c => c.InWorld);
        }

        /// <summary>One physics step: move the bodies, then send trigger and collision messages.</summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            if (dt <= 0)
                return;
            var cols = Colliders();
            var bodies = cols.ConvertAll(c => c.Body);
            foreach (var rb in Live<Rigidbody2D>())
            {
                if (!rb.InWorld || rb.bodyType == RigidbodyType2D.Static)
                    continue;
                Vector2 v = rb.velocity;
                if (rb.bodyType == RigidbodyType2D.Kinematic)
                {
                    rb.transform.position += (Vector3)(v * dt);
                    continue;
                }
                v += gravity * (rb.gravityScale * dt);
                for (int axis = 0; axis < 2; ++axis)
                {
                    float d = (axis == 0 ? v.x : v.y) * dt;
                    if (d == 0)
                        continue;
                    bool blocked = false;
                    for (int i = 0; i < cols.Count; ++i)
                    {
                        Collider2D c = cols[i];
                        if (c.isTrigger || !ReferenceEquals(bodies[i], rb))
                            continue;
                        PhysicsBox box = c.WorldBox();
                        for (int j = 0; j < cols.Count; ++j)
                        {
                            Collider2D o = cols[j];
                            if (!o.isTrigger && !ReferenceEquals(bodies[j], rb) && LayersCollide(c.gameObject.layer, o.gameObject.layer))
                                Limit(box, o, axis, ref d, ref blocked);
                        }
                    }
                    rb.transform.position += axis == 0 ? new Vector3(d, 0, 0) : new Vector3(0, d, 0);
                    if (blocked)
                        v = axis == 0 ? new Vector2(0, v.y) : new Vector2(v.x, 0);
                }
                rb.velocity = v;
            }
            SendMessages(Colliders());
        }

        // Shortens the move d along axis so that box stops Skin before o; boxes already overlapping do not stop it.
        private static void Limit(PhysicsBox box, Collider2D o, int axis, ref float d, ref bool blocked)
        {
            PhysicsBox ob = o.WorldBox();
            int p = 1 - axis;
            if (!(box.Min(p) < ob.Max(p) && box.Max(p) > ob.Min(p)))
                return;
            if (o.OneWay && (axis == 0 || d > 0))
                return;
            float gap = d > 0 ? ob.Min(axis) - box.Max(axis) : box.Min(axis) - ob.Max(axis);
            if (gap < -Skin || gap >= Math.Abs(d) + Skin)
                return;
            float allowed = Math.Max(0, gap - Skin);
            if (allowed < Math.Abs(d))
            {
                d = d > 0 ? allowed : -allowed;
                blocked = true;
            }
        }

        private static void SendMessages(List<Collider2D> cols)
        {
            var triggers = new List<(Collider2D, Collider2D)>();
            var contacts = new List<(Collider2D, Collider2D)>();
            var bodies = cols.ConvertAll(c => c.Body);
            var boxes = cols.ConvertAll(c => c.WorldBox());
            // Pairs need a body on at least one side, and never two colliders of one body.
            for (int i = 0; i < cols.Count; ++i)
                for (int j = i + 1; j < cols.Count; ++j)
                {
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (ReferenceEquals(ra, rb))
                        continue;
                    Collider2D a = cols[i], b = cols[j];
                    PhysicsBox ba = boxes[i], bb = boxes[j];
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (ba.Overlaps(bb) && LayersCollide(a.gameObject.layer, b.gameObject.layer))
                            triggers.Add((a, b));
                    }
                    else if ((Dynamic(ra) || Dynamic(rb)) && ba.Overlaps(bb, 2 * Skin)
                        && LayersCollide(a.gameObject.layer, b.gameObject.layer) && OneWayTouch(a, ba, b, bb))
                        contacts.Add((a, b));
                }
            var oldTriggers = triggerPairs;
            var oldContacts = contactPairs;
            triggerPairs = triggers;
            contactPairs = contacts;
            foreach (var (a, b) in triggers)
                SendPair(a, b, Has(oldTriggers, a, b) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var (a, b) in oldTriggers)
                if (!Has(triggers, a, b))
                    SendPair(a, b, "OnTriggerExit2D");
            foreach (var (a, b) in contacts)
                if (!Has(oldContacts, a, b))
                {
                    PhysicsBox ba = a.WorldBox(), bb = b.WorldBox();
                    Send(a, "OnCollisionEnter2D", new Collision2D { _gameObject = b.gameObject, _contact = new ContactPoint2D { _normal = Normal(ba, bb) } });
                    Send(b, "OnCollisionEnter2D", new Collision2D { _gameObject = a.gameObject, _contact = new ContactPoint2D { _normal = Normal(bb, ba) } });
                }
        }

        private static bool Dynamic(Rigidbody2D rb) { return rb != null && rb.bodyType == RigidbodyType2D.Dynamic; }

        // A one-way platform touches only what rests on top of it or comes down onto it.
        private static bool OneWayTouch(Collider2D a, PhysicsBox ba, Collider2D b, PhysicsBox bb)
        {
            return !(a.OneWay && Rising(b, bb, ba)) && !(b.OneWay && Rising(a, ba, bb));
        }

        private static bool Rising(Collider2D c, PhysicsBox box, PhysicsBox platform)
        {
            var rb = c.Body;
            return box.minY < platform.maxY - Skin || (rb != null && rb.velocity.y > 0);
        }

        // From b towards a, along the axis on which the boxes overlap least.
        private static Vector2 Normal(PhysicsBox a, PhysicsBox b)
        {
            float ox = Math.Min(a.maxX, b.maxX) - Math.Max(a.minX, b.minX);
            float oy = Math.Min(a.maxY, b.maxY) - Math.Max(a.minY, b.minY);
            if (ox < oy)
                return new Vector2(a.minX + a.maxX > b.minX + b.maxX ? 1 : -1, 0);
            return new Vector2(0, a.minY + a.maxY > b.minY + b.maxY ? 1 : -1);
        }

        private static bool Has(List<(Collider2D a, Collider2D b)> pairs, Collider2D a, Collider2D b)
        {
            foreach (var p in pairs)
                if ((ReferenceEquals(p.a, a) && ReferenceEquals(p.b, b)) || (ReferenceEquals(p.a, b) && ReferenceEquals(p.b, a)))
                    return true;
            return false;
        }

        // Each side gets the other collider; nothing goes to or tells of a destroyed side.
        private static void SendPair(Collider2D a, Collider2D b, string message)
        {
            if (a == null || b == null)
                return;
            Send(a, message, b);
            Send(b, message, a);
        }

        /// <summary>
        /// Called by the engine just before it destroys obj (a GameObject or a component): the
        /// triggers its colliders are in get OnTriggerExit2D while both sides are still whole.
        /// </summary>
        internal static void Destroying(Object obj)
        {
            Collider2D[] gone = obj is GameObject go ? go.GetComponentsInChildren<Collider2D>(true)
                : obj is Collider2D c ? new[] { c } : new Collider2D[0];
            if (gone.Length == 0)
                return;
            Func<(Collider2D a, Collider2D b), bool> involved = p => Array.IndexOf(gone, p.a) >= 0 || Array.IndexOf(gone, p.b) >= 0;
            var exits = triggerPairs.FindAll(p => involved(p));
            triggerPairs.RemoveAll(p => involved(p));
            contactPairs.RemoveAll(p => involved(p));
            foreach (var (a, b) in exits)
                SendPair(a, b, "OnTriggerExit2D");
        }

        // To the collider's object and, when the body sits on another object, to the body's too.
        private static void Send(Collider2D to, string message, object arg)
        {
            if (to == null)
                return;
            to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            var rb = to.Body;
            if (rb != null && rb.gameObject != to.gameObject)
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
