/*
 * Moves the source's playback to a random point in its clip at Start.
 */
using UnityEngine;

public class AudioLoopRandomzier : MonoBehaviour
{
    [SerializeField]
    AudioSource source;
    void Start()
    {
        source.time = Random.Range(0, source.clip.length);
    }
}
