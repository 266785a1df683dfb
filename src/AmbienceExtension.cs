/*
 * Holds per-zone ambience settings that AmbiencePlayer.SetAmbience reads: a preset, which of the
 * bass and main layers to enable, and the clips used for CustomOverride. Start falls back to a
 * CameraZone on the same object.
 */
using UnityEngine;

public class AmbienceExtension : MonoBehaviour
{
    [SerializeField]
    private CameraZone zone;
    [SerializeField]
    public AmbiencePlayer.AmbienceTypes ambienceType = AmbiencePlayer.AmbienceTypes.StormedCoast;
    public bool playMain;
    public bool playBass;
    [Header("Only used if Ambience Type is CustomOverride")]
    [SerializeField] public AudioClip mainLayer;
    [SerializeField] public AudioClip bassLayer;

    private void Start()
    {
        if(zone == null)
        {
            zone = GetComponent<CameraZone>();
        }

        if(zone == null)
        {
            print("Ambience extension is missing a camerazone. This is, as the french would say, 'Tres mal'");
        }
    }

    void Update()
    {

    }
}
