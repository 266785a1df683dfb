/*
 * Plays a random open or close clip through one source; PlayOneShot lets sounds overlap.
 */
using UnityEngine;

public class DoorSoundFX : MonoBehaviour
{
    [SerializeField]
    AudioSource source;
    [SerializeField]
    AudioClip[] openSound;
    [SerializeField]
    AudioClip[] closeSound;

    public void PlayOpen() {
        // The integer Random.Range excludes its upper bound, so any index of the array can be
        // picked.
        source.PlayOneShot(openSound[Random.Range(0, openSound.Length)]);
    }

    public void PlayClose() {
        source.PlayOneShot(closeSound[Random.Range(0, closeSound.Length)]);
    }
}
