/*
 * Fades an extra music layer's AudioSource between 0 and 1 at one unit per second, driven by
 * isPlaying, which the player entering or leaving this object's 2D trigger sets when
 * useTriggerCollider is on. With syncWithBackgroundMusic, it keeps looking for an AmbiencePlayer
 * until one is found, then locks this source's playback position to that player's main layer.
 */
using UnityEngine;

public class AmbientMusicExtraLayer : MonoBehaviour
{
    public bool isPlaying;
    [SerializeField]
    private bool syncWithBackgroundMusic;
    private AmbiencePlayer ambPlayer;

    public bool useTriggerCollider;

    private AudioSource source;
    public float volumeCurrent;

    private void Start()
    {
        if(syncWithBackgroundMusic && ambPlayer == null)
        {
            ambPlayer = FindObjectOfType<AmbiencePlayer>();
        }

        source = GetComponent<AudioSource>();
        source.volume = 0;
    }

    private void FixedUpdate()
    {
        // Starting from the source's current volume means edits made to it elsewhere carry into
        // the fade.
        volumeCurrent = source.volume;
        if (syncWithBackgroundMusic && ambPlayer == null)
        {
            ambPlayer = FindObjectOfType<AmbiencePlayer>();
        }
        if (isPlaying)
        {
            volumeCurrent += Time.fixedDeltaTime;
        }
        else
        {
            volumeCurrent -= Time.fixedDeltaTime;
        }

        volumeCurrent = Mathf.Clamp(volumeCurrent, 0, 1);

        source.volume = volumeCurrent;
        if (ambPlayer != null)
        {
            // Modulo wraps the main layer's time into this clip's length so clips of different
            // lengths stay in range; the layer seeks only once it has drifted by more than a step.
            float mainTime = ambPlayer.MainPlayer.time % source.clip.length;
            if (Mathf.Abs(source.time - mainTime) > Time.fixedDeltaTime)
            {
                source.time = mainTime;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only Player-tagged objects count; with useTriggerCollider off, isPlaying is left for
        // other code to set.
        if (collision.transform.transform.transform.CompareTag("Player") && useTriggerCollider)
        {
            isPlaying = true;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.transform.transform.transform.CompareTag("Player") && useTriggerCollider)
        {
            isPlaying = false;
        }
    }

}
