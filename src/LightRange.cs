using UnityEngine;

public class LightRange : MonoBehaviour
{
    Light mLight;

    // Start is called before the first frame update
    void Start()
    {
        mLight = GetComponent<Light>();
    }

    // Update is called once per frame
    void Update()
    {
        // Adds instead of assigning, so the values oscillate around the starting ones. Over half a
        // period the range moves by 1 and the intensity by 10.
        mLight.range += Mathf.Sin(Time.time) * Time.deltaTime / 2;
        mLight.intensity += Mathf.Sin(Time.time) * Time.deltaTime * 5;
    }
}
