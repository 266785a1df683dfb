using UnityEngine;

public class Hazard : MonoBehaviour
{
    [SerializeField]
    private int damage = 1;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Any collider that carries PlayerControllerPrototype is damaged, and the first argument is
    /// the inverse of the player's facing.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        PlayerControllerPrototype player = collision.GetComponent<PlayerControllerPrototype>();
        if (player != null) 
            player.TakeDamage(!player.facingRight, damage, true);
    }
}
