/*
 * Plays one random clip once on Awake, falling back to this object's AudioSource when none is
 * assigned.
 */
using UnityEngine;

public class RandomAudioClip : MonoBehaviour
{
    [SerializeField] public AudioClip[] clips;
    [SerializeField] public AudioSource source;
    void Awake()
    {
        if (source == null)
            source = GetComponent<AudioSource>();
        source.clip = clips[Random.Range(0, clips.Length)];
        source.Play();
    }
}
