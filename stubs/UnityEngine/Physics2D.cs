// Stand-in for the engine's 2D physics (UnityEngine): bodies and axis-aligned boxes, with the members
// that the project's code calls. The physics step itself runs in Player.
using System;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4
    }

    public enum ForceMode2D
    {
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
        public float mass = 1;
        public float gravityScale = 1;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void MovePosition(Vector2 target)
        {
            position = target;
        }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force * (1 / mass);
        }

        public void Sleep()
        {
            velocity = new Vector2(0, 0);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal Vector2 Min => new Vector2(transform.position.x + offset.x - size.x / 2, transform.position.y + offset.y - size.y / 2);
        internal Vector2 Max => new Vector2(transform.position.x + offset.x + size.x / 2, transform.position.y + offset.y + size.y / 2);
    }
}
