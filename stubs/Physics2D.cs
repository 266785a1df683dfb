// Part of the stand-in for Unity: 2D physics (colliders, bodies, queries and trigger messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }
    public enum ForceMode2D { Force, Impulse }

    public struct RaycastHit2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] bool trigger;
        [SerializeField] Vector2 offsetValue;
        public bool isTrigger { get { return trigger; } set { trigger = value; } }
        public Vector2 offset { get { return offsetValue; } set { offsetValue = value; } }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        public virtual Vector2 ClosestPoint(Vector2 position) { return position; }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 sizeValue = Vector2.one;
        public Vector2 size { get { return sizeValue; } set { sizeValue = value; } }
    }

    public class Rigidbody2D : Component
    {
        [SerializeField] Vector2 velocityValue;
        [SerializeField] float gravity = 1;
        [SerializeField] float massValue = 1;
        [SerializeField] RigidbodyConstraints2D constraintsValue;
        public Vector2 velocity { get { return velocityValue; } set { velocityValue = value; } }
        public float gravityScale { get { return gravity; } set { gravity = value; } }
        public float mass { get { return massValue; } set { massValue = value; } }
        public RigidbodyConstraints2D constraints { get { return constraintsValue; } set { constraintsValue = value; } }
        public Vector2 position { get { return transform.position; } set { transform.position = value; } }
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode) { }
        public void MovePosition(Vector2 p) { }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return new RaycastHit2D(); }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) { return new RaycastHit2D(); }
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return new RaycastHit2D(); }
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return new RaycastHit2D[0]; }
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) { return null; }
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) { return new Collider2D[0]; }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) { return new Collider2D[0]; }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
    }
}
