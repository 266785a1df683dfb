/*
 * Scales this object uniformly by the loudness of an AudioSource's clip. Every updateStep seconds
 * it averages sampleDataLength samples from the play position, multiplies by sizeFactor and maps
 * the result into minMax.
 */
using UnityEngine;

public class AudioResponseTest : MonoBehaviour
{
    public bool useLerp;
    [SerializeField]
    private float updateStep = 0.02f;
    [SerializeField]
    private int sampleDataLength = 1020;
    private float[] sampleData = new float[0];

    [SerializeField]
    private float sizeFactor = 1.0f;
    public bool onlyPositive = true;

    [SerializeField]
    private Vector2 minMax = new Vector2(1, 5);

    [SerializeField]
    private AudioSource source;
    private float stepsUpdated;

    public float currentVolume;
    void Update()
    {
        stepsUpdated += Time.deltaTime;

        if (stepsUpdated >= updateStep)
        {
            stepsUpdated = 0;
            sampleData = new float[sampleDataLength];
            // Samples come from raw clip data, so the source's volume setting has no effect on the
            // scale.
            source.clip.GetData(sampleData, source.timeSamples);
            currentVolume = 0;
            for (int i = 0; i < sampleData.Length; i++)
            {
                if (onlyPositive)
                {
                    currentVolume += Mathf.Abs(sampleData[i]);
                }
                else
                {
                    currentVolume += sampleData[i];
                }
            }

            currentVolume /= sampleDataLength;

            float newScale = currentVolume * sizeFactor;
            // Lerp reads the value as a fraction of the range, so 0.1 with minMax (1,5) gives 1.4;
            // Clamp uses it directly, giving 1.
            if (useLerp)
            {
                newScale = Mathf.Lerp(minMax.x, minMax.y, newScale);
            }
            else
            {
                newScale = Mathf.Clamp(newScale, minMax.x, minMax.y);
            }

            transform.localScale = new Vector3(newScale, newScale, newScale);
        }
    }
}
