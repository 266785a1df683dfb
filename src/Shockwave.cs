using UnityEngine;

/// <summary>
/// Ground wave sent by the crab boss. It runs along x and is gone after lifetime seconds; the
/// damage comes from a DamagingCollider on the same template.
/// </summary>
public class Shockwave : MonoBehaviour
{
    public bool goingRight;
    [SerializeField] private float speed = 10f;
    [SerializeField] private float lifetime = 3f;

    void Start()
    {
        Destroy(gameObject, lifetime);
    }

    private void FixedUpdate()
    {
        // goingRight is set by the spawner right after Instantiate, so it is read every step.
        float direction = goingRight ? 1 : -1;
        transform.position += new Vector3(direction * speed * Time.fixedDeltaTime, 0, 0);
    }
}
