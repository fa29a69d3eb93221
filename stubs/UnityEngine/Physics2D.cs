// Stand-in for the Unity engine's 2D physics: colliders as boxes and circles, bodies that move
// with velocity and gravity, and OnTriggerEnter2D when two enabled colliders start to overlap and
// one of them is a trigger. No real physics engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        public abstract Bounds bounds { get; }

        /// <summary>
        /// Always the transform's position, with no collider offset as Unity has.
        /// </summary>
        internal Vector2 Center => transform.position;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// Ignores rotation, unlike Unity, whose bounds enclose the rotated box.
        /// </summary>
        public override Bounds bounds => new Bounds(Center, new Vector3(Mathf.Abs(size.x * transform.lossyScale.x), Mathf.Abs(size.y * transform.lossyScale.y), 0));
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));

        public override Bounds bounds => new Bounds(Center, new Vector3(WorldRadius * 2, WorldRadius * 2, 0));
    }

    public class Rigidbody2D : Component
    {
        private const float Mass = 1f;
        private static readonly Vector2 Gravity = new Vector2(0, -9.81f);

        public bool isKinematic;

        public Vector2 velocity { get; set; }

        /// <summary>
        /// Stored but never applied, so bodies never rotate here, unlike Unity.
        /// </summary>
        public float angularVelocity { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>A force applied over one fixed step.</summary>
        public void AddForce(Vector2 force)
        {
            if (!isKinematic)
            {
                velocity += force * (Time.fixedDeltaTime / Mass);
            }
        }

        internal void Step(float delta)
        {
            if (isKinematic)
            {
                return;
            }

            velocity += Gravity * delta;
            position += velocity * delta;
        }
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        private static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        internal static void ResetContacts()
        {
            contacts.Clear();
            ignoredLayers.Clear();
        }

        /// <summary>The project's layer collision matrix: pairs of layers that never touch.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredLayers.Add((Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2)));
            }
            else
            {
                ignoredLayers.Remove((Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2)));
            }
        }

        internal static void Step()
        {
            List<Component> live = EngineHost.LiveComponents().ToList();
            foreach (Rigidbody2D body in live.OfType<Rigidbody2D>())
            {
                body.Step(Time.fixedDeltaTime);
            }

            List<Collider2D> colliders = live.OfType<Collider2D>().Where(c => c.enabled).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    int layerA = Mathf.Min(a.gameObject.layer, b.gameObject.layer);
                    int layerB = Mathf.Max(a.gameObject.layer, b.gameObject.layer);
                    // No Rigidbody2D is needed on either side, whereas Unity sends trigger
                    // messages only when at least one of the two colliders has one.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && !ignoredLayers.Contains((layerA, layerB)) && Overlap(a, b))
                    {
                        now.Add((a, b));
                        if (!contacts.Contains((a, b)))
                        {
                            entered.Add((a, b));
                        }
                    }
                }
            }

            contacts = now;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                if (a.enabled && b.enabled && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    EngineHost.SendMessage(a.gameObject, "OnTriggerEnter2D", b);
                    EngineHost.SendMessage(b.gameObject, "OnTriggerEnter2D", a);
                }
            }
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                return (ca.Center - cb.Center).magnitude() < ca.WorldRadius + cb.WorldRadius;
            }

            if (a is CircleCollider2D circle)
            {
                return CircleBox(circle, b.bounds);
            }

            if (b is CircleCollider2D other)
            {
                return CircleBox(other, a.bounds);
            }

            Bounds x = a.bounds;
            Bounds y = b.bounds;
            return x.min.x < y.max.x && x.max.x > y.min.x && x.min.y < y.max.y && x.max.y > y.min.y;
        }

        private static bool CircleBox(CircleCollider2D circle, Bounds box)
        {
            Vector2 center = circle.Center;
            Vector2 closest = new Vector2(Mathf.Clamp(center.x, box.min.x, box.max.x), Mathf.Clamp(center.y, box.min.y, box.max.y));
            return (center - closest).magnitude() < circle.WorldRadius;
        }

        private static float magnitude(this Vector2 v) => Mathf.Sqrt(v.x * v.x + v.y * v.y);
    }
}
