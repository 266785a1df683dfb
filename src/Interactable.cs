/*
 * Base component for objects the player uses with the interact input. Each physics step it finds
 * the player if needed and, when interact is set and a Player-tagged collider is inside a box of
 * size around this object, asks the player to start or end the interaction depending on
 * usedByPlayer. While usedByPlayer is true, Interaction runs every step, which subclasses override
 * with their behaviour. Trigger enter and exit separately show and hide the particle effect and
 * prompt text.
 */
using UnityEngine;
using TMPro;

public class Interactable : MonoBehaviour
{
    public Vector2 size = new Vector2(2f,1f);

    [SerializeField]
    private LayerMask playerLayer;

    [SerializeField]
    public ParticleSystem touchingPlayerEffect;

    [SerializeField]
    public TextMeshProUGUI interactText;

    private PlayerControllerPrototype player;

    // Start is called before the first frame update
    void Start()
    {
        player = PlayerControllerPrototype.protoPlayer;
        interactText.gameObject.SetActive(false);
    }

    public virtual void FixedUpdate()
    {

        // Looks up the static protoPlayer first and falls back to a scene search, retrying each
        // step while no player is found.
        if (player == null)
        {
            player = PlayerControllerPrototype.protoPlayer;
            if (player == null) player = FindObjectOfType<PlayerControllerPrototype>();
        }

        if (player.input.interact == true)
        {
            if (touchingPlayer() == true)
            {
                print("Trying it");
                if (!usedByPlayer)
                {
                    player.StartInteracting(this);
                }
                else
                {
                    player.EndInteraction(this);
                }
            }
        }

        // Runs each physics step while in use, including the step in which the interaction starts
        // if StartInteracting sets usedByPlayer.
        if (usedByPlayer == true)
        {

            Interaction();
        }
    }

    public virtual void Interaction()
    {
    }

    public virtual void EndInteraction()
    {
        // This class only clears usedByPlayer; subclasses that override this should call the base
        // to keep that.
        usedByPlayer = false;
    }

    public bool usedByPlayer;

    [SerializeField]
    public bool touchingPlayer()
    {
        // The overlap box is unrotated, centred on this object and filtered by playerLayer, and a
        // hit must also carry the Player tag; it is separate from the trigger collider, so a
        // visible prompt does not mean the player is in interaction range.
        foreach (Collider2D item in Physics2D.OverlapBoxAll(
            (Vector2)transform.position, 
            size, 
            0,
            playerLayer
            ))
        {
            if (item.tag == "Player") return true;
        }
        return false;

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Any collider with a player component counts here, with no layer or tag check.
        var player = collision.GetComponent<PlayerControllerPrototype>();
        if (player != null)
        {
            // Player entered the perimeter
            touchingPlayerEffect.Play();
            interactText.gameObject.SetActive(true);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        var player = collision.GetComponent<PlayerControllerPrototype>();
        if (player != null)
        {
            // Player left the perimeter
            touchingPlayerEffect.Stop();
            interactText.gameObject.SetActive(false);
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(transform.position, size);
    }

}
