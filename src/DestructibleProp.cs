/*
 * Removes a prop with a sound and a visual effect left in its place.
 */
using UnityEngine;

public class DestructibleProp : MonoBehaviour
{
    [SerializeField]
    private GameObject effect;
    [SerializeField]
    private AudioClip clip;
    [SerializeField]
    private float clipVolume;

    public void DestroyProp() {
        AudioSource.PlayClipAtPoint(clip, transform.position, clipVolume);
        // Spawned as a child to take the prop's position and rotation, then unparented so it
        // outlives the prop.
        Instantiate(effect, transform).transform.SetParent(null);
        Destroy(gameObject);
    }
}
