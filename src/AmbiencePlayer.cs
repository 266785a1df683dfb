/*
 * Cross-fades three looping AudioSources (bass, main, environment) in FixedUpdate, moving each
 * private volume toward 1 while its isPlaying flag is set and toward 0 otherwise. SetAmbience only
 * picks target bass and main clips and flags from an AmbienceExtension. The following fixed steps
 * swap each source's clip, either at once or after a fade-out when autoClipChangeHide is on. Each
 * step also restarts stopped sources, periodically seeks bass to main's position, and writes the
 * volumes to the sources last.
 */
using UnityEngine;

public class AmbiencePlayer : MonoBehaviour
{
    public enum AmbienceTypes
    {
        CustomOverride,
        StormedCoast,
        KelpFalls
    }

    /// <summary>
    /// Each fixed step moves a volume by fixedDeltaTime / fadeTime, so with 0.02 s steps and
    /// fadeTime 1 a full fade takes 50 steps; at 0 the division gives infinity and volumes snap
    /// straight to 0 or 1.
    /// </summary>
    [SerializeField]
    private float fadeTime = 1;
    [SerializeField]
    private bool autoClipChangeHide;
    /// <summary>
    /// Counts fixed steps until the next bass resync: starting at 50 and resetting to 60, the first
    /// seek comes after 51 steps and later ones every 61.
    /// </summary>
    private int timeCheckTime = 50;

    [SerializeField] public AudioSource BassPlayer;
    private AudioClip bassClip;
    /// <summary>
    /// Fade state for BassPlayer, kept in 0..1 and written to the source each step, so volume
    /// changes made directly on the source are overwritten.
    /// </summary>
    private float bassVolume;

    [SerializeField] public AudioSource MainPlayer;
    private AudioClip mainClip;
    private float mainVolume;

    [SerializeField] public AudioSource EnviroPlayer;
    private AudioClip enviroClip;
    private float enviroVolume;

    public bool isPlayingBass;
    public bool isPlayingMain;
    public bool isPlayingEnviro;

    private void Start()
    {
    }
    private void Update()
    {

    }

    private void FixedUpdate()
    {
        if (isPlayingBass && bassVolume < 1)
        {
            bassVolume += Time.fixedDeltaTime / fadeTime;
        }
        if (isPlayingBass && bassVolume > 1)
        {
            bassVolume = 1;
        }
        if (!isPlayingBass && bassVolume > 0)
        {
            bassVolume -= Time.fixedDeltaTime / fadeTime;
        }
        if (!isPlayingBass && bassVolume < 0)
        {
            bassVolume = 0;
        }

        if (isPlayingMain && mainVolume < 1)
        {
            mainVolume += Time.fixedDeltaTime / fadeTime;
        }
        if (isPlayingMain && mainVolume > 1)
        {
            mainVolume = 1;
        }
        if (!isPlayingMain && mainVolume > 0)
        {
            mainVolume -= Time.fixedDeltaTime / fadeTime;
        }
        if (!isPlayingMain && mainVolume < 0)
        {
            mainVolume = 0;
        }

        if (isPlayingEnviro && enviroVolume < 1)
        {
            enviroVolume += Time.fixedDeltaTime / fadeTime;
        }
        if (isPlayingEnviro && enviroVolume > 1)
        {
            enviroVolume = 1;
        }
        if (!isPlayingEnviro && enviroVolume > 0)
        {
            enviroVolume -= Time.fixedDeltaTime / fadeTime;
        }
        if (!isPlayingEnviro && enviroVolume < 0)
        {
            enviroVolume = 0;
        }

        // The hide fade adds to the normal step above: with the flag off a layer falls 4 ×
        // fixedDeltaTime / fadeTime per step, and with it on the 1× rise nets 2× down. E.g. flag
        // off, fadeTime 1, step 0.02: volume 0.05 goes to 0.03, then -0.03, and the clip is
        // swapped in that same step.
        if(autoClipChangeHide)
        {
            if(BassPlayer.clip != bassClip)
            {
                if (bassVolume > 0)
                {
                    bassVolume -= (Time.fixedDeltaTime * 3) / fadeTime;
                }
                if (bassVolume <= 0)
                {
                    BassPlayer.clip = bassClip;
                }
            }
            if (MainPlayer.clip != mainClip)
            {
                if (mainVolume > 0)
                {
                    mainVolume -= (Time.fixedDeltaTime * 3) / fadeTime;
                }
                if (mainVolume <= 0)
                {
                    MainPlayer.clip = mainClip;
                }
            }
            if (EnviroPlayer.clip != enviroClip)
            {
                if (enviroVolume > 0)
                {
                    enviroVolume -= (Time.fixedDeltaTime * 3) / fadeTime;
                }
                if (enviroVolume <= 0)
                {
                    EnviroPlayer.clip = enviroClip;
                }
            }
        }
        else
        {
            if (BassPlayer.clip != bassClip)
            {
                BassPlayer.clip = bassClip;
            }
            if (MainPlayer.clip != mainClip)
            {
                MainPlayer.clip = mainClip;
            }
            if (EnviroPlayer.clip != enviroClip)
            {
                EnviroPlayer.clip = enviroClip;
            }
        }

        // Needed because the hide fade runs after the floor checks and can leave a volume below 0.
        bassVolume = Mathf.Clamp(bassVolume, 0, 1);
        mainVolume = Mathf.Clamp(mainVolume, 0, 1);
        enviroVolume = Mathf.Clamp(enviroVolume, 0, 1);

        if (!BassPlayer.isPlaying)
        {
            BassPlayer.Play();
        }
        if (!MainPlayer.isPlaying)
        {
            MainPlayer.Play();
        }
        if (!EnviroPlayer.isPlaying)
        {
            EnviroPlayer.Play();
        }
        // Main is the reference: bass is seeked to main's time, and the environment layer is not
        // resynced.
        timeCheckTime--;
        if (timeCheckTime < 0)
        {
            timeCheckTime = 60;
            if (BassPlayer.time != MainPlayer.time)
            {
                BassPlayer.time = MainPlayer.time;
            }
        }

        BassPlayer.volume = bassVolume;
        MainPlayer.volume = mainVolume;
        EnviroPlayer.volume = enviroVolume;
    }

    /// <summary>
    /// Only sets targets; fades and swaps follow over later fixed steps. CustomOverride takes the
    /// extension's clips, StormedCoast loads fixed clips, and KelpFalls keeps the current ones. The
    /// bass and main flags are copied in every case, so an extension with both flags off fades the
    /// music out.
    /// </summary>
    public void SetAmbience(AmbienceExtension ambience)
    {
        if(ambience.ambienceType == AmbienceTypes.CustomOverride)
        {
            bassClip = ambience.bassLayer;
            mainClip = ambience.mainLayer;
        }
        if (ambience.ambienceType == AmbienceTypes.StormedCoast)
        {
            SetAudioCoast();
        }
        if (ambience.ambienceType == AmbienceTypes.KelpFalls)
        {
            print("Kelp Falls literally does not exist.");
        }
        isPlayingBass = ambience.playBass;
        isPlayingMain = ambience.playMain;
    }

    /// <summary>
    /// Resources.Load returns null for a missing path, which would leave that source with no clip.
    /// </summary>
    private void SetAudioCoast()
    {
        AudioClip newMainClip = (AudioClip)Resources.Load("Music/StormedCoast/MainPerfectCut2");
        AudioClip newBassClip = (AudioClip)Resources.Load("Music/StormedCoast/BassPerfectCut2");
        mainClip = newMainClip;
        bassClip = newBassClip;
    }

}
