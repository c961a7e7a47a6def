// Stand-in for UnityEngine.Physics and RaycastHit (Unity engine): gravity, ray and sphere casts against the colliders
// as world-space boxes (triggers too, as Unity's default), and the physics-lite step that the player loop runs every
// fixed step (Simulate):
//  1. each non-kinematic Rigidbody gets gravity, its pending forces and drag;
//  2. it moves axis by axis (y, then x, then z); where one of its solid colliders then sinks into another solid
//     collider it is put back against that collider's face and loses its velocity into it, with Coulomb friction
//     (0.6, Unity's default material) on the other axes; one that was already inside gets out the shortest way;
//  3. touching pairs with at least one rigidbody get OnTriggerEnter/Stay/Exit(Collider) when either is a trigger, or
//     OnCollisionEnter(Collision) when either body is non-kinematic, sent to the objects of both colliders (and of
//     their rigidbodies). As in Unity, a collider that is disabled, deactivated or destroyed gets no OnTriggerExit.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        const float Friction = 0.6f, Slop = 0.0001f, Gap = 0.001f;
        static readonly Vector3 defaultGravity = new Vector3(0, -9.81f, 0);
        public static Vector3 gravity = defaultGravity;
        // The touching pairs of the last step (ordered by instance id); true for a trigger pair.
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        class Shape
        {
            public Collider collider;
            public Rigidbody body;
            public Box box;
        }

        internal static void Reset()
        {
            gravity = defaultGravity;
            touching.Clear();
        }

        // ---- casts ----
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, 0, out hitInfo, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, direction.normalized, 0, out hitInfo, maxDistance, layerMask);
        }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, direction.normalized, radius, out hitInfo, maxDistance, layerMask);
        }

        static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            bool found = false;
            foreach (var c in Collider.all)
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t; int axis;
                if (!Enter(origin, direction, c.WorldBox.Grown(radius), out t, out axis) || t > maxDistance) continue;
                var n = Vector3.zero;
                n[axis] = direction[axis] > 0 ? -1 : 1;
                hit = new RaycastHit { point = origin + direction * t - n * radius, normal = n, distance = t, collider = c };
                maxDistance = t;
                found = true;
            }
            return found;
        }

        // Slab test: how far along the ray it enters the box, and the axis of the face it enters by. False when it
        // misses or starts inside (Unity's casts skip the colliders they start in).
        static bool Enter(Vector3 o, Vector3 d, Box b, out float t, out int axis)
        {
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            t = 0; axis = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < b.min[i] || o[i] > b.max[i]) return false;
                    continue;
                }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
                if (t1 > t2) { var s = t1; t1 = t2; t2 = s; }
                if (t1 > tMin) { tMin = t1; axis = i; }
                tMax = Mathf.Min(tMax, t2);
            }
            if (tMin > tMax || tMin < 0) return false;
            t = tMin;
            return true;
        }

        // ---- the step ----
        internal static void Simulate(float dt)
        {
            Collider.all.RemoveAll(c => c.destroyed);
            Rigidbody.all.RemoveAll(r => r.destroyed);
            Rigidbody2D.all.RemoveAll(r => r.destroyed);
            foreach (var r2 in Rigidbody2D.all.ToList()) if (r2.gameObject.activeInHierarchy) r2.Step(dt);

            var shapes = Collider.all.Where(c => c.Live)
                .Select(c => new Shape { collider = c, body = c.attachedRigidbody, box = c.WorldBox }).ToList();
            var velocityBefore = new Dictionary<Rigidbody, Vector3>();
            foreach (var rb in Rigidbody.all.ToList())
            {
                if (!rb.isKinematic && rb.gameObject.activeInHierarchy)
                {
                    var v = rb.velocity + ((rb.useGravity ? gravity : Vector3.zero) + rb.pendingAcceleration) * dt + rb.pendingVelocityChange;
                    rb.velocity = v * (1f / (1f + rb.drag * dt));
                    velocityBefore[rb] = rb.velocity;
                    Move(rb, shapes, rb.velocity * dt);
                }
                rb.pendingAcceleration = rb.pendingVelocityChange = Vector3.zero;
            }
            SendContacts(shapes, velocityBefore);
        }

        static void Move(Rigidbody rb, List<Shape> shapes, Vector3 delta)
        {
            var own = shapes.Where(s => s.body == rb && !s.collider.isTrigger).ToList();
            var others = shapes.Where(o => o.body != rb && !o.collider.isTrigger && !Connected(rb, o.body)).ToList();
            foreach (int axis in new[] { 1, 0, 2 })
            {
                float d = delta[axis];
                if (d == 0) continue;
                Shift(rb, shapes, axis, d);
                foreach (var s in own)
                    foreach (var o in others)
                    {
                        if (!s.box.Penetrates(o.box, Slop)) continue;
                        int k = axis;
                        float dir = d > 0 ? -1 : 1;
                        if (s.box.Overlap(o.box, axis) > Mathf.Abs(d) + Slop)
                        {
                            k = Shallowest(s.box, o.box);
                            dir = s.box.center[k] < o.box.center[k] ? -1 : 1;
                        }
                        Shift(rb, shapes, k, dir * s.box.Overlap(o.box, k));
                        Stop(rb, k, dir);
                    }
            }
        }

        static int Shallowest(Box a, Box b)
        {
            int k = 0;
            for (int i = 1; i < 3; i++) if (a.Overlap(b, i) < a.Overlap(b, k)) k = i;
            return k;
        }

        static void Shift(Rigidbody rb, List<Shape> shapes, int axis, float amount)
        {
            var d = Vector3.zero;
            d[axis] = amount;
            rb.transform.position += d;
            foreach (var s in shapes) if (s.body == rb) s.box.Shift(d);
        }

        // Drops the velocity into a face whose outward normal is dir along axis; friction slows the sliding.
        static void Stop(Rigidbody rb, int axis, float dir)
        {
            var v = rb.velocity;
            float into = v[axis];
            if (into * dir >= 0) return;
            v[axis] = 0;
            float speed = v.magnitude, loss = Friction * Mathf.Abs(into);
            rb.velocity = speed <= loss ? Vector3.zero : v * (1f - loss / speed);
        }

        static bool Connected(Rigidbody a, Rigidbody b)
        {
            if (a == null || b == null) return false;
            return a.GetComponents<Joint>().Any(j => j.connectedBody == b) || b.GetComponents<Joint>().Any(j => j.connectedBody == a);
        }

        // ---- messages ----
        static void SendContacts(List<Shape> shapes, Dictionary<Rigidbody, Vector3> velocityBefore)
        {
            var now = new Dictionary<(Collider, Collider), bool>();
            var messages = new List<System.Action>();
            foreach (var a in shapes)
            {
                if (a.body == null) continue;
                foreach (var b in shapes)
                {
                    if (b == a || b.body == a.body || (b.body != null && b.collider.instanceId < a.collider.instanceId)) continue;
                    if (!a.box.Touches(b.box, Gap)) continue;
                    bool trigger = a.collider.isTrigger || b.collider.isTrigger;
                    bool dynamic = !a.body.isKinematic || (b.body != null && !b.body.isKinematic);
                    if (!trigger && (!dynamic || Connected(a.body, b.body))) continue;
                    var key = a.collider.instanceId < b.collider.instanceId ? (a.collider, b.collider) : (b.collider, a.collider);
                    now[key] = trigger;
                    bool was;
                    bool had = touching.TryGetValue(key, out was) && was == trigger;
                    Shape x = a, y = b;
                    if (trigger)
                    {
                        string name = had ? "OnTriggerStay" : "OnTriggerEnter";
                        messages.Add(() => { Send(x.collider, name, y.collider); Send(y.collider, name, x.collider); });
                    }
                    else if (!had)
                    {
                        var cx = Contact(x, y, velocityBefore);
                        var cy = Contact(y, x, velocityBefore);
                        messages.Add(() => { Send(x.collider, "OnCollisionEnter", cx); Send(y.collider, "OnCollisionEnter", cy); });
                    }
                }
            }
            foreach (var old in touching)
            {
                var p = old.Key;
                if (old.Value && !now.ContainsKey(p) && p.Item1.Live && p.Item2.Live)
                {
                    Send(p.Item1, "OnTriggerExit", p.Item2);
                    Send(p.Item2, "OnTriggerExit", p.Item1);
                }
            }
            touching = now;
            foreach (var m in messages) m();
        }

        // The collision as the receiver sees it: the other collider, the middle of the overlap, the normal from the
        // other toward the receiver along the axis of least overlap, and the velocities before the contact.
        static Collision Contact(Shape receiver, Shape other, Dictionary<Rigidbody, Vector3> velocityBefore)
        {
            Box a = receiver.box, b = other.box;
            var point = Vector3.zero;
            var normal = Vector3.zero;
            for (int i = 0; i < 3; i++) point[i] = (Mathf.Max(a.min[i], b.min[i]) + Mathf.Min(a.max[i], b.max[i])) * 0.5f;
            int k = Shallowest(a, b);
            normal[k] = a.center[k] < b.center[k] ? -1 : 1;
            return new Collision
            {
                collider = other.collider,
                relativeVelocity = Velocity(receiver.body, velocityBefore) - Velocity(other.body, velocityBefore),
                contacts = new[] { new ContactPoint { point = point, normal = normal, otherCollider = other.collider } }
            };
        }

        static Vector3 Velocity(Rigidbody rb, Dictionary<Rigidbody, Vector3> velocityBefore)
        {
            Vector3 v;
            if (rb == null) return Vector3.zero;
            return velocityBefore.TryGetValue(rb, out v) ? v : rb.velocity;
        }

        // Sends a message to every component of the collider's object and, if elsewhere, of its rigidbody's object.
        static void Send(Collider c, string message, object arg)
        {
            if (c.destroyed) return;
            var targets = new List<GameObject> { c.gameObject };
            var rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
            {
                if (!go.activeInHierarchy) continue;
                foreach (var comp in go.components.ToArray())
                    if (!comp.destroyed) EngineLoop.Invoke(comp, message, arg, true);
            }
        }
    }
}
