/*
 * Falling drop that launches its Rigidbody2D with startingVelocity, feeds its vertical speed to an
 * optional animator, and once it has come to rest spawns an active copy of keyItem and destroys
 * itself.
 */
using UnityEngine;

public class KeyItemDropper : MonoBehaviour
{

    [SerializeField]
    private Vector2 startingVelocity = new Vector2(0,1f);
    [SerializeField]
    private GameObject keyItem;

    [SerializeField]
    public Animator anim;

    private int stationaryFrames = 0;

    Rigidbody2D rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        rb.velocity = startingVelocity;
    }

    void FixedUpdate()
    {
        // Needs an exactly zero velocity on two consecutive physics steps, so a single zero step
        // does not trigger the drop.
        if(rb.velocity == Vector2.zero) 
            stationaryFrames += 1;
        else 
            stationaryFrames = 0;

        if(stationaryFrames >= 2) 
            DropKey();

        if (anim != null) anim.SetFloat("ySpeed", rb.velocity.y);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        
    }

    void DropKey()
    {
        // The copy takes keyItem's world position and rotation, and its lossyScale as a local
        // scale, which matches world size because the copy has no parent.
        GameObject newKey = Instantiate(keyItem, keyItem.transform.position, keyItem.transform.rotation);
        newKey.transform.localScale = keyItem.transform.lossyScale;
        newKey.SetActive(true);
        print("Drop");

        Destroy(gameObject);
        // The destroy waits for the frame's end; no further step drops again.
        enabled = false;
    }
}
