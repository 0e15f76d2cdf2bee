// Stand-in for Unity: 2D colliders as boxes with trigger messages, the zero-direction raycast,
// a falling 2D body and a spinning 3D body.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>
    /// A box of the given size centred on the object's position.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal bool Holds(Vector2 point)
        {
            Vector3 c = transform.position;
            return System.Math.Abs(point.x - c.x) * 2 <= size.x && System.Math.Abs(point.y - c.y) * 2 <= size.y;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        public Vector2 velocity;
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;

        /// <summary>
        /// Adds the torque as an angular acceleration over this frame, capped by
        /// maxAngularVelocity.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity = angularVelocity + torque * Time.deltaTime;
            if (angularVelocity.magnitude > maxAngularVelocity)
            {
                angularVelocity = angularVelocity * (maxAngularVelocity / angularVelocity.magnitude);
            }
        }
    }

    public static class Physics2D
    {
        public const int ignoreRaycastLayer = 2;

        /// <summary>
        /// With a zero direction this hits the active collider whose box holds the origin; the
        /// Ignore Raycast layer is passed over.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            foreach (BoxCollider2D c in Engine.Live<BoxCollider2D>())
            {
                if (c.gameObject.layer != ignoreRaycastLayer && c.Holds(origin))
                {
                    return new RaycastHit2D { collider = c, point = origin };
                }
            }
            return new RaycastHit2D();
        }

        /// <summary>
        /// Moves the falling bodies, then sends trigger enter and exit for overlaps that began or
        /// ended.
        /// </summary>
        internal static void Step()
        {
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>())
            {
                body.velocity = new Vector2(body.velocity.x, body.velocity.y - 9.81f * body.gravityScale * Time.deltaTime);
                body.transform.position = body.transform.position + (Vector3)body.velocity * Time.deltaTime;
            }
            Engine.TriggerStep(Engine.Live<BoxCollider2D>());
        }
    }
}
