// Stand-ins for Unity's 2D physics: a point raycast against box colliders, and rigid bodies that
// move under impulses and gravity (mass 1).
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Impulse = 1
    }

    public struct Ray2D
    {
        public Vector2 origin;
        public Vector2 direction;

        public Ray2D(Vector2 origin, Vector2 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// With the zero direction and distance the scripts pass, a point test: the first enabled
        /// box on an active object in the layer mask that holds the point.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            foreach (GameObject go in Engine.objects)
            {
                BoxCollider2D box = go.GetComponent<BoxCollider2D>();
                if (!go.destroyed && box != null && box.enabled && go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0 && box.Contains(origin))
                {
                    return new RaycastHit2D { collider = box };
                }
            }
            return new RaycastHit2D();
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal bool Contains(Vector2 point)
        {
            Vector3 c = transform.position;
            return System.Math.Abs(point.x - c.x) <= size.x / 2f && System.Math.Abs(point.y - c.y) <= size.y / 2f;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float rotation;
        public float gravityScale = 1f;
        public bool isKinematic;

        /// <summary>
        /// An impulse on a body of mass 1.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force;
        }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            angularVelocity += torque;
        }

        internal void Move(float dt)
        {
            if (!isKinematic)
            {
                velocity.y -= 9.81f * gravityScale * dt;
            }
            transform.position += (Vector3)(velocity * dt);
            rotation += angularVelocity * dt;
            transform.rotation = Quaternion.Euler(0f, 0f, rotation);
        }
    }
}
