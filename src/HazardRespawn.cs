/*
 * Trigger that stores a respawn position on any player entering it; respawnPoint is an offset from
 * this object, so an object at (10, 2) with respawnPoint (1, 0) stores (11, 2), drawn as a wire
 * sphere when selected.
 */
using UnityEngine;

public class HazardRespawn : MonoBehaviour
{

    [SerializeField]
    private Vector2 respawnPoint;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        PlayerControllerPrototype player = collision.GetComponent<PlayerControllerPrototype>();
        if (player != null) player.hazardRespawnPoint = respawnPoint + (Vector2)transform.position;

    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere((Vector3)respawnPoint + transform.position, .44f);
    }
}
