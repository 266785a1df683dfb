/*
 * A hittable object that counts hits from its Enemy component's OnWasHit event. Each hit plays a
 * sound, shows the hit sprite for a short count of physics steps and decrements `hits`. At zero it
 * spawns an active copy of the item drop and destroys itself.
 */
using UnityEngine;

public class DeadPilot : MonoBehaviour
{
    [SerializeField]
    private Sprite normalSprite;
    [SerializeField]
    private Sprite hitSprite;
    [SerializeField]
    private AudioClip hitSound;
    [SerializeField]
    private AudioSource source;
    [SerializeField]
    public int hits = 3;
    [SerializeField]
    private GameObject itemDrop;
    private int hitAmount;
    private SpriteRenderer rend;
    private Enemy enemy;
    // Start is called before the first frame update
    void Start()
    {
        enemy = GetComponent<Enemy>();
        enemy.OnWasHit.AddListener(OnWasHit);
        rend = GetComponent<SpriteRenderer>();
    }

    void FixedUpdate()
    {
        // Decrements before testing, so a hit setting 25 shows the hit sprite for 24 steps.
        hitAmount--;
        if (hitAmount <= 0) {
            rend.sprite = normalSprite;
        }
        else {
            rend.sprite = hitSprite;
        }

        if (hits <= 0) {
            GameObject item = Instantiate(itemDrop, transform.position, itemDrop.transform.rotation);
            item.SetActive(true);
            // The copy has no parent, so it is given the source's world scale to match its size.
            item.transform.localScale = itemDrop.transform.lossyScale;
            Destroy(gameObject);
            // The destroy waits for the frame's end; no further step drops again.
            enabled = false;
        }
    }

    private void OnWasHit(int damage, CombatData.AttackDirection dir, bool fromAir) {
        hitAmount = 25;
        source.clip = hitSound;
        source.Play();
        // Each hit counts one, whatever the damage.
        hits--;
    }
}
