// Stand-in for the Unity engine, which is not served here: plain 2D physics. Bodies take their
// forces, mass and drag into velocity and move; there is no gravity and there are no solid
// contacts. Boxes are axis-aligned (a body's rotation does not turn its box); they meet as
// triggers and are hit by rays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public Vector2 velocity;
        /// <summary>
        /// Degrees per second about z.
        /// </summary>
        public float angularVelocity;
        Vector2 force;
        float torque;

        /// <summary>
        /// A force in the body's own axes.
        /// </summary>
        public void AddRelativeForce(Vector2 relativeForce)
        {
            force = force + (Vector2)(transform.rotation * relativeForce);
        }

        public void AddTorque(float torque)
        {
            this.torque += torque;
        }

        /// <summary>
        /// Takes the step's forces into the velocities (the body's inertia is taken as its mass),
        /// then moves the transform.
        /// </summary>
        internal void Step(float dt)
        {
            velocity = (velocity + force * (dt / mass)) * (1 / (1 + drag * dt));
            angularVelocity = (angularVelocity + torque / mass * Mathf.Rad2Deg * dt) / (1 + angularDrag * dt);
            force = new Vector2(0, 0);
            torque = 0;
            transform.position = transform.position + new Vector3(velocity.x * dt, velocity.y * dt, 0);
            transform.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * transform.rotation;
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 d = transform.position - other.transform.position;
            return Math.Abs(d.x) < (size.x + other.size.x) / 2 && Math.Abs(d.y) < (size.y + other.size.y) / 2;
        }
    }

    public struct RaycastHit2D
    {
        /// <summary>
        /// Null when nothing was hit, and distance is then 0.
        /// </summary>
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The nearest box on a layer in layerMask along the ray; distance 0 when the origin is
        /// inside it.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            RaycastHit2D nearest = new RaycastHit2D();
            foreach (BoxCollider2D box in Engine.Live<BoxCollider2D>().Where(b => (layerMask & (1 << b.gameObject.layer)) != 0))
            {
                Vector3 centre = box.transform.position;
                float enter = 0, leave = distance;
                if (Slab(origin.x, d.x, centre.x, box.size.x / 2, ref enter, ref leave)
                    && Slab(origin.y, d.y, centre.y, box.size.y / 2, ref enter, ref leave)
                    && (nearest.collider == null || enter < nearest.distance))
                {
                    nearest.collider = box;
                    nearest.distance = enter;
                }
            }
            return nearest;
        }

        /// <summary>
        /// Narrows [enter, leave] to the part of the ray inside the box's extent on one axis.
        /// </summary>
        static bool Slab(float origin, float direction, float centre, float half, ref float enter, ref float leave)
        {
            if (direction == 0)
            {
                return Math.Abs(origin - centre) <= half;
            }
            float t1 = (centre - half - origin) / direction;
            float t2 = (centre + half - origin) / direction;
            enter = Math.Max(enter, Math.Min(t1, t2));
            leave = Math.Min(leave, Math.Max(t1, t2));
            return enter <= leave;
        }
    }

    public static class LayerMask
    {
        // The stand-in has no project settings: a name not yet known takes the next user layer.
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public static int NameToLayer(string layerName)
        {
            if (!layers.Contains(layerName))
            {
                layers.Add(layerName);
            }
            return layers.IndexOf(layerName);
        }
    }
}
