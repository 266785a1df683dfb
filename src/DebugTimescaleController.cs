/*
 * Debug UI that keeps Time.timeScale, a slider and a text field in step, whichever of the two
 * controls is edited.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugTimescaleController : MonoBehaviour
{
    [SerializeField]
    private Slider timeSlide;
    [SerializeField]
    private InputField timeInp;

    // Start is called before the first frame update
    void Start()
    {
        timeSlide.onValueChanged.AddListener(UpdateTimeBySlider);

        timeInp.onEndEdit.AddListener(UpdateTimeByInput);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void UpdateTimeBySlider(float newTime) {
        Time.timeScale = newTime;
        timeInp.text = newTime.ToString();
    }

    private void UpdateTimeByInput(string newTime) {
        // float.Parse throws on text that is not a number, before timeScale changes.
        Time.timeScale = float.Parse(newTime);
        // If this changes the slider's value, the slider clamps it to its range and fires
        // UpdateTimeBySlider, which sets timeScale to that value and rewrites the text.
        timeSlide.value = float.Parse(newTime);
    }
}
