using UnityEngine;

/// <summary>
/// Thrown object that flies along velocity times speed and is gone after lifetime seconds; the
/// damage comes from a DamagingCollider on the same template.
/// </summary>
public class Projectile : MonoBehaviour
{
    // Set by the thrower; a unit direction, so speed alone decides how fast it flies.
    public Vector2 velocity;
    [SerializeField] private float speed = 10f;
    [SerializeField] private float lifetime = 5f;

    void Start()
    {
        Destroy(gameObject, lifetime);
    }

    private void FixedUpdate()
    {
        transform.position += (Vector3)(velocity * speed * Time.fixedDeltaTime);
    }
}
