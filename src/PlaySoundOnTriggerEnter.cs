/*
 * Plays a randomly picked clip at the set volume whenever any 2D collider enters this object's
 * trigger.
 */
using UnityEngine;

public class PlaySoundOnTriggerEnter : MonoBehaviour
{
    public AudioClip[] sound;
    [SerializeField] public AudioSource source;
    [Range(0,1)] public float volume;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // An empty sound array throws.
        source.PlayOneShot(sound[Random.Range(0, sound.Length)], volume);
    }
}
