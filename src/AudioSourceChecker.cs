/*
 * Each frame formats the source's position and clip length as minutes:seconds, rounding the
 * position's seconds to hundredths; e.g. 125.456 s shows as 2:5.46.
 */
using UnityEngine;

public class AudioSourceChecker : MonoBehaviour
{
    public string timeInfo = "0:00/0:00";
    public AudioSource source;
    public float altInfo;

    private void Start()
    {
        
    }

    private void Update()
    {
        timeInfo = Mathf.Floor(source.time / 60) + ":" + Mathf.Round(source.time % 60 * 100f) * 0.01f + "/" + Mathf.Floor(source.clip.length / 60) + ":" + source.clip.length % 60;
    }
}
