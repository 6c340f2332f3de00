// Stand-in for Unity's 2D physics engine: each fixed step hands the scene's Rigidbody2D and
// Collider2D components to an Aether.Physics2D world, steps it, writes the bodies back to their
// transforms and sends OnTriggerEnter2D and OnCollisionStay2D.
using System;
using System.Collections.Generic;
using nkast.Aether.Physics2D.Collision;
using nkast.Aether.Physics2D.Dynamics;
using nkast.Aether.Physics2D.Dynamics.Contacts;
using ACollision = nkast.Aether.Physics2D.Collision.Collision;
using ATransform = nkast.Aether.Physics2D.Common.Transform;
using AVector2 = nkast.Aether.Physics2D.Common.Vector2;
using AVertices = nkast.Aether.Physics2D.Common.Vertices;

namespace UnityEngine
{
    internal static class Physics2DWorld
    {
        static readonly Vector2 s_Gravity = new Vector2(0f, -9.81f);
        // Gravity is added per body (gravityScale), so the Aether world has none.
        static readonly World s_World = new World(AVector2.Zero);
        // One Aether body per simulated Rigidbody2D, and one per collider without a rigidbody (static).
        static readonly Dictionary<Component, Body> s_Bodies = new Dictionary<Component, Body>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<Collider2D, Part> s_Parts = new Dictionary<Collider2D, Part>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<Rigidbody2D, Vector2> s_Forces = new Dictionary<Rigidbody2D, Vector2>(ReferenceEqualityComparer.Instance);
        static HashSet<long> s_Touching = new HashSet<long>();
        static int s_NextId;

        /// <summary>A collider in the world: its fixture (null when the shape is empty) on its body.</summary>
        class Part { public int id; public Body body; public Fixture fixture; public float[] shape; }

        internal static void AddForce(Rigidbody2D rb, Vector2 force)
        {
            s_Forces.TryGetValue(rb, out Vector2 sum);
            s_Forces[rb] = sum + force;
        }

        /// <summary>One fixed step: sync the scene into the world, step it, write back, send messages.</summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var owners = new List<Component>();
            var colliders = new List<KeyValuePair<Collider2D, Component>>();
            foreach (GameObject g in StandInEngine.AllObjects())
                foreach (Component c in g.m_Components)
                {
                    if (c.m_Destroyed) continue;
                    if (c is Rigidbody2D r && r.simulated) owners.Add(r);
                    if (!(c is Collider2D col) || !col.enabled) continue;
                    Rigidbody2D rb = AttachedRigidbody(g);
                    if (rb == null) owners.Add(col);
                    if (rb == null || rb.simulated) colliders.Add(new KeyValuePair<Collider2D, Component>(col, (Component)rb ?? col));
                }

            var liveOwners = new HashSet<Component>(owners, ReferenceEqualityComparer.Instance);
            foreach (Component owner in new List<Component>(s_Bodies.Keys))
                if (!liveOwners.Contains(owner)) { s_World.Remove(s_Bodies[owner]); s_Bodies.Remove(owner); }
            var liveColliders = new HashSet<Collider2D>(ReferenceEqualityComparer.Instance);
            foreach (var pair in colliders) liveColliders.Add(pair.Key);
            foreach (Collider2D col in new List<Collider2D>(s_Parts.Keys))
                if (!liveColliders.Contains(col)) { Detach(s_Parts[col]); s_Parts.Remove(col); }

            // Bodies take the positions and z-rotations that the scripts gave the transforms.
            foreach (Component owner in owners)
            {
                Vector3 p = owner.transform.position;
                Vector3 right = owner.transform.rotation * Vector3.right;
                var pos = new AVector2(p.x, p.y);
                float angle = (float)Math.Atan2(right.y, right.x);
                var rb = owner as Rigidbody2D;
                BodyType type = rb == null ? BodyType.Static : rb.isKinematic ? BodyType.Kinematic : BodyType.Dynamic;
                if (!s_Bodies.TryGetValue(owner, out Body body))
                {
                    body = s_World.CreateBody(pos, angle, type);
                    // Unlike Unity, where a dynamic Rigidbody2D turns under contacts unless its
                    // rotation is frozen, every body here has a fixed rotation, so collisions
                    // never spin an object and only its position is written back after the step.
                    body.FixedRotation = true;
                    // Bodies never sleep in this stub, unlike Unity, where a body at rest goes to
                    // sleep until something wakes it.
                    body.SleepingAllowed = false;
                    body.Tag = owner;
                    s_Bodies[owner] = body;
                }
                body.BodyType = type;
                if (!Near(body.Position, pos) || body.Rotation != angle) body.SetTransform(pos, angle);
            }

            foreach (var pair in colliders)
            {
                Body body = s_Bodies[pair.Value];
                float[] shape = Shape(pair.Key, body);
                s_Parts.TryGetValue(pair.Key, out Part part);
                if (part != null && part.body == body && SameShape(part.shape, shape)) continue;
                if (part == null) s_Parts[pair.Key] = part = new Part { id = ++s_NextId };
                else Detach(part);
                part.body = body;
                part.shape = shape;
                part.fixture = shape == null ? null : CreateFixture(body, pair.Key, shape);
            }

            // Velocity from the scripts, plus gravity and the forces added since the last step.
            foreach (Component owner in owners)
            {
                if (!(owner is Rigidbody2D rb)) continue;
                Body body = s_Bodies[rb];
                Vector2 v = rb.velocity;
                if (!rb.isKinematic)
                {
                    body.Mass = 1f;   // Unity's default mass: no script sets one
                    s_Forces.TryGetValue(rb, out Vector2 force);
                    v += (s_Gravity * rb.gravityScale + force) * dt;
                }
                body.LinearVelocity = new AVector2(v.x, v.y);
            }
            s_Forces.Clear();

            s_World.Step(dt);

            foreach (Component owner in owners)
            {
                if (!(owner is Rigidbody2D rb)) continue;
                Body body = s_Bodies[rb];
                Vector3 p = rb.transform.position;
                if (!Near(body.Position, new AVector2(p.x, p.y))) rb.transform.position = new Vector3(body.Position.X, body.Position.Y, p.z);
                rb.velocity = new Vector2(body.LinearVelocity.X, body.LinearVelocity.Y);
            }

            // Solid pairs touching now (Aether makes contacts only where one side is dynamic).
            var stays = new List<KeyValuePair<Collider2D, Collider2D>>();
            foreach (Contact c in s_World.ContactList)
                if (c.IsTouching && !c.FixtureA.IsSensor && !c.FixtureB.IsSensor)
                    stays.Add(new KeyValuePair<Collider2D, Collider2D>((Collider2D)c.FixtureA.Tag, (Collider2D)c.FixtureB.Tag));

            // Trigger pairs overlapping now, with a rigidbody (of any kind) on at least one side.
            var touching = new HashSet<long>();
            var enters = new List<KeyValuePair<Collider2D, Collider2D>>();
            foreach (Component owner in owners)
            {
                if (!(owner is Rigidbody2D)) continue;
                ATransform xf = s_Bodies[owner].GetTransform();
                foreach (Fixture f in s_Bodies[owner].FixtureList)
                {
                    f.Shape.ComputeAABB(out AABB box, ref xf, 0);
                    s_World.QueryAABB(other =>
                    {
                        if (other.Body == f.Body || !(f.IsSensor || other.IsSensor) || !Overlap(f, other)) return true;
                        var a = (Collider2D)f.Tag; var b = (Collider2D)other.Tag;
                        int ia = s_Parts[a].id, ib = s_Parts[b].id;
                        long key = ((long)Math.Min(ia, ib) << 32) | (uint)Math.Max(ia, ib);
                        if (touching.Add(key) && !s_Touching.Contains(key))
                            enters.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
                        return true;
                    }, ref box);
                }
            }
            s_Touching = touching;

            // Only OnTriggerEnter2D and OnCollisionStay2D are sent here; Unity also sends
            // OnTriggerStay2D, OnTriggerExit2D, OnCollisionEnter2D and OnCollisionExit2D, which no
            // script receives in this stub.
            foreach (var e in enters)
            {
                if (e.Key == null || e.Value == null) continue;
                Send(e.Key, "OnTriggerEnter2D", e.Value);
                Send(e.Value, "OnTriggerEnter2D", e.Key);
            }
            foreach (var e in stays)
            {
                if (e.Key == null || e.Value == null) continue;
                // This Collision2D carries only the other collider and its rigidbody, while
                // Unity's also gives contact points and the relative velocity.
                Send(e.Key, "OnCollisionStay2D", new Collision2D { collider = e.Value, m_Rigidbody = RigidbodyOf(e.Value) });
                Send(e.Value, "OnCollisionStay2D", new Collision2D { collider = e.Key, m_Rigidbody = RigidbodyOf(e.Key) });
            }
        }

        static Rigidbody2D AttachedRigidbody(GameObject g)
        {
            for (Transform t = g.transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.m_Components)
                    if (c is Rigidbody2D rb && !rb.m_Destroyed) return rb;
            return null;
        }

        static Rigidbody2D RigidbodyOf(Collider2D col) { return s_Parts[col].body.Tag as Rigidbody2D; }

        /// <summary>Unity sends to the collider's object and, if the rigidbody is elsewhere, to the rigidbody's.</summary>
        static void Send(Collider2D col, string message, object arg)
        {
            GameObject g = col.gameObject;
            Rigidbody2D rb = RigidbodyOf(col);
            if (g != null && g.activeInHierarchy) g.SendMessage(message, arg);
            if (rb != null && rb.gameObject != g && rb.gameObject.activeInHierarchy) rb.gameObject.SendMessage(message, arg);
        }

        /// <summary>The collider's shape in its body's frame, scaled by its transform: [trigger, x, y, radius]
        /// for a circle, [trigger, x0, y0, ... x3, y3] for a box; null when it is empty.</summary>
        static float[] Shape(Collider2D col, Body body)
        {
            Transform t = col.transform;
            ATransform xf = body.GetTransform();
            float trigger = col.isTrigger ? 1f : 0f;
            if (col is CircleCollider2D circle)
            {
                Vector3 s = t.lossyScale;
                float r = circle.radius * Mathf.Max(Math.Abs(s.x), Math.Abs(s.y));
                AVector2 c = Local(t.position, ref xf);
                return r > 1e-5f ? new[] { trigger, c.X, c.Y, r } : null;
            }
            if (!(col is BoxCollider2D box)) return null;
            Vector2 h = box.size * 0.5f;
            var shape = new float[9];
            shape[0] = trigger;
            Vector2[] corners = { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
            for (int i = 0; i < 4; i++)
            {
                AVector2 p = Local(t.TransformPoint(corners[i]), ref xf);
                shape[1 + 2 * i] = p.X;
                shape[2 + 2 * i] = p.Y;
            }
            float area = (shape[5] - shape[1]) * (shape[8] - shape[4]) - (shape[6] - shape[2]) * (shape[7] - shape[3]);
            return Math.Abs(area) > 1e-8f ? shape : null;
        }

        static AVector2 Local(Vector3 world, ref ATransform xf) { return ATransform.Divide(new AVector2(world.x, world.y), ref xf); }

        static Fixture CreateFixture(Body body, Collider2D col, float[] shape)
        {
            Fixture f;
            if (shape.Length == 4) f = body.CreateCircle(shape[3], 1f, new AVector2(shape[1], shape[2]));
            else
            {
                var vertices = new AVertices();
                for (int i = 1; i < shape.Length; i += 2) vertices.Add(new AVector2(shape[i], shape[i + 1]));
                vertices.ForceCounterClockWise();
                f = body.CreatePolygon(vertices, 1f);
            }
            f.IsSensor = shape[0] == 1f;
            f.Friction = 0.4f;
            f.Restitution = 0f;
            f.Tag = col;
            return f;
        }

        static void Detach(Part part)
        {
            Fixture f = part.fixture;
            if (f != null && f.Body != null && f.Body.World != null) f.Body.Remove(f);
            part.fixture = null;
        }

        static bool Overlap(Fixture a, Fixture b)
        {
            ATransform xa = a.Body.GetTransform(), xb = b.Body.GetTransform();
            return ACollision.TestOverlap(a.Shape, 0, b.Shape, 0, ref xa, ref xb);
        }

        static bool Near(AVector2 a, AVector2 b) { return Math.Abs(a.X - b.X) <= 1e-5f && Math.Abs(a.Y - b.Y) <= 1e-5f; }

        static bool SameShape(float[] a, float[] b)
        {
            if (a == null || b == null || a.Length != b.Length) return a == b;
            for (int i = 0; i < a.Length; i++)
                if (Math.Abs(a[i] - b[i]) > 1e-5f) return false;
            return true;
        }
    }
}
