/*
 * Plays boss sound effects through one shared AudioSource as one-shots, so calls can overlap. Each
 * Play method except PlayDie picks a random clip from its own array; PlayDie uses the single death
 * clip.
 */
using UnityEngine;

public class ProtocrabBossSounds : MonoBehaviour
{
    [SerializeField] public AudioSource source;
    [Space(5)]
    [SerializeField] AudioClip[] rollClips;
    [SerializeField] AudioClip[] swipeClips;
    [SerializeField] AudioClip[] warmupAClips;
    [SerializeField] AudioClip[] warmupBClips;
    [SerializeField] AudioClip[] digClips;
    [SerializeField] AudioClip[] digShortClips;
    [SerializeField] AudioClip dieClip;
    void Start()
    {

    }
    void Update()
    {

    }
    public void PlayRoll()
    {
        // Integer Random.Range excludes its upper bound, so with three clips the index is 0, 1 or
        // 2; an empty array throws.
        source.PlayOneShot(rollClips[Random.Range(0, rollClips.Length)]);
    }
    public void PlaySwipes()
    {
        source.PlayOneShot(swipeClips[Random.Range(0, swipeClips.Length)]);
    }
    public void PlayWarmupA()
    {
        source.PlayOneShot(warmupAClips[Random.Range(0, warmupAClips.Length)]);
    }
    public void PlayWarmupB()
    {
        source.PlayOneShot(warmupBClips[Random.Range(0, warmupBClips.Length)]);
    }
    public void PlayDig()
    {
        source.PlayOneShot(digClips[Random.Range(0, digClips.Length)]);
    }
    public void PlayDigShort()
    {
        source.PlayOneShot(digShortClips[Random.Range(0, digShortClips.Length)]);
    }
    public void PlayDie()
    {
        source.PlayOneShot(dieClip);
    }
}
