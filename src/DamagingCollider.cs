/*
 * Each physics step this component tests an oriented box against the "Player" layer and hits the
 * first PlayerControllerPrototype found. The box copies the BoxCollider2D's offset and size every
 * frame, so editing the collider moves the hit area. If no collider exists, the inspector values
 * of offset and scale are used instead. The hit is dealt directly with TakeDamage or passed to
 * DamagePlayer's listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class DamagingCollider : MonoBehaviour
{
    public bool handlesSelf = true;
    [SerializeField] int damage = 1;
    public bool parryable;
    [Space(5)]
    public Vector2 offset;
    public Vector2 scale;
    LayerMask playerLayer;
    BoxCollider2D box;
    public HitPlayerEvent DamagePlayer = new HitPlayerEvent();
    // Start is called before the first frame update
    void Start()
    {
        playerLayer = LayerMask.GetMask("Player");
        box = GetComponent<BoxCollider2D>();
        // The collider is optional; without one, offset and scale keep their inspector values.
        if (box != null)
        {
            offset = box.offset;
            scale = box.size;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (box != null)
        {
            offset = box.offset;
            scale = box.size;
            
        }
        else box = GetComponent<BoxCollider2D>();
    }

    private void FixedUpdate()
    {
        //get all overlapping colliders of type Player
        Vector2 combinedOffsets = (Vector2)transform.position + (Vector2)transform.TransformDirection(Vector2.Scale(offset, transform.lossyScale));

        Vector2 totalScale = Vector2.Scale(scale, transform.lossyScale);
        totalScale.x = Mathf.Abs(totalScale.x);
        // Negative scale from mirroring would give a negative size, so both axes are made
        // positive; scale (1,1) at lossyScale (-2,1) gives (2,1).
        totalScale.y = Mathf.Abs(totalScale.y);

        foreach (Collider2D coll in Physics2D.OverlapBoxAll(combinedOffsets, totalScale, transform.eulerAngles.z, playerLayer))
        {

            PlayerControllerPrototype player = coll.GetComponent<PlayerControllerPrototype>();
            if (player != null)
            {
                //deal damage
                bool dir = false;
                // True when the player is to the right of this object.
                if (transform.position.x < player.transform.position.x) dir = true;

                // Without handlesSelf the hit is handed to DamagePlayer's listeners instead.
                if (handlesSelf) player.TakeDamage(dir, damage, false);
                else DamagePlayer.Invoke(player);
                // Only one hit is dealt per physics step, even if several player colliders
                // overlap.
                return;
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        // Drawing in local space with the object's matrix matches the box used in FixedUpdate.
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawWireCube(offset, scale);
    }

}
