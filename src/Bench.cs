/*
 * Each fixed step, looks for the player in a box centred at sitSpot from the bench and shows a
 * particle effect and prompt text while a player who is not yet seated is there. On an interact
 * press it passes this bench to ToggleBench, whether the player is arriving (touching) or already
 * seated (used). The player is read once from protoPlayer at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bench : MonoBehaviour
{
    [SerializeField]
    private LayerMask playerLayer;

    public Vector2 sitSpot = new Vector2(0, 1);
    public Vector2 size = new Vector2(2, 1);

    public bool touchingPlayer;
    public bool usedByPlayer;

    [SerializeField]
    private ParticleSystem touchingPlayerEffect;
    [SerializeField]
    private Text SitText;

    private GameObject sitEffect;

    private PlayerControllerPrototype player;

    private void Start()
    {
        player = PlayerControllerPrototype.protoPlayer;
        sitEffect = Resources.Load<GameObject>("SitEffect");
    }

    private void FixedUpdate()
    {
        touchingPlayer = false;
        usedByPlayer = false;
        // Only the first Player-tagged collider decides, so at most one of touchingPlayer and
        // usedByPlayer is set.
        Collider2D[] collisions = Physics2D.OverlapBoxAll((Vector2)transform.position + sitSpot, size, 0, playerLayer);
        for (int i = 0; i < collisions.Length; i++)
        {
            if (collisions[i].tag == "Player")
            {
                if (!collisions[i].GetComponent <PlayerControllerPrototype>().onBench)
                {
                    touchingPlayer = true;
                    break;
                }
                else
                {
                    usedByPlayer = true;
                    break;
                }
            }
        }

        if (touchingPlayerEffect.isEmitting && !touchingPlayer)
        {
            touchingPlayerEffect.Stop();
        }
        if (!touchingPlayerEffect.isEmitting && touchingPlayer)
        {
            touchingPlayerEffect.Play();
        }

        SitText.gameObject.SetActive(touchingPlayer);

        // interact is true for one fixed step per press, so each press toggles once.
        if (player.input.interact)
        {
            if (touchingPlayer || usedByPlayer)
            {
                player.ToggleBench(this);
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        // The green box is drawn at the bench's position, while detection is centred at position
        // plus sitSpot, which the sphere marks.
        Gizmos.DrawWireCube(transform.position, size);

        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere((Vector2)transform.position + sitSpot, 1);
    }
}
