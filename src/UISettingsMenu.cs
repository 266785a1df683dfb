/*
 * Settings screen for volume and display. Three sliders drive named AudioMixer parameters every
 * frame, while UpdateAllUI copies the mixer's current values back into the sliders and refreshes
 * the resolution and fullscreen labels. A resolution index steps through Screen.resolutions with
 * wraparound, and the chosen resolution and fullscreen flag take effect only when ApplyChanges is
 * called.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Audio;


public class UISettingsMenu : MonoBehaviour
{
    public bool fullscreen;
    /// <summary>
    /// Index into Screen.resolutions; it starts at 0, the first listed entry.
    /// </summary>
    int currentResolution;
    [SerializeField] TextMeshProUGUI resText;
    [SerializeField] TextMeshProUGUI fullscreenText;

    [SerializeField] Slider MasterVSlider;
    [SerializeField] Slider FXVSlider;
    [SerializeField] Slider BMVSlider;
    [SerializeField] AudioMixer mixer;
    private void Start()
    {
        UpdateAllUI();
    }
    private void OnEnable()
    {
        UpdateAllUI();
    }
    private void Update()
    {
        // Writing the slider values each frame means any slider change, including the step buttons
        // below, reaches the mixer on the next frame.
        mixer.SetFloat("MasterV", MasterVSlider.value);
        mixer.SetFloat("FXV", FXVSlider.value);
        mixer.SetFloat("BMV", BMVSlider.value);
    }
    public void UpdateAllUI()
    {
        fullscreenText.text = fullscreen.ToString();

        // The label shows the pending resolution, which can differ from the applied one until
        // ApplyChanges runs.
        int screenX = Screen.resolutions[currentResolution].width;
        int screenY = Screen.resolutions[currentResolution].height;
        resText.text = screenX + " x " + screenY;

        float v = 0;
        mixer.GetFloat("MasterV", out v);
        MasterVSlider.value = v;

        mixer.GetFloat("FXV", out v);
        FXVSlider.value = v;

        mixer.GetFloat("BMV", out v);
        BMVSlider.value = v;
    }

    public void ToggleFullScreen()
    {
        fullscreen = !fullscreen;
        fullscreenText.text = fullscreen.ToString();
    }
    public void ApplyChanges()
    {
        int screenX = Screen.resolutions[currentResolution].width;
        int screenY = Screen.resolutions[currentResolution].height;

        Screen.SetResolution(screenX, screenY, fullscreen);
        resText.text = screenX + " x " + screenY;
    }
    public void ResetToDefaults()
    {
        MasterVSlider.value = 0f;
        FXVSlider.value = 0f;
        BMVSlider.value = 0f;
        mixer.SetFloat("MasterV", MasterVSlider.value);
        mixer.SetFloat("FXV", FXVSlider.value);
        mixer.SetFloat("BMV", BMVSlider.value);
        // The default resolution is the last entry in Screen.resolutions.
        currentResolution = Screen.resolutions.Length-1;
        fullscreen = false;
        ApplyChanges();
        UpdateAllUI();
    }

    public void IncreaseRes()
    {
        currentResolution++;
        if (currentResolution >= Screen.resolutions.Length)
        {
            // Stepping past the last entry wraps to index 0, and DecreaseRes wraps below 0 to the
            // last entry.
            currentResolution = 0;
        }
        UpdateAllUI();
    }
    public void DecreaseRes()
    {
        currentResolution--;
        if (currentResolution < 0)
        {
            currentResolution = Screen.resolutions.Length - 1;
        }
        UpdateAllUI();
    }
    public void IncreaseMasterV()
    {
        // Each press moves the slider by 1, and the Slider clamps the value to its min and max.
        MasterVSlider.value++;
    }
    public void DecreaseMasterV()
    {
        MasterVSlider.value--;
    }
    public void IncreaseFXV()
    {
        FXVSlider.value++;
    }
    public void DecreaseFXV()
    {
        FXVSlider.value--;
    }
    public void IncreaseBMV()
    {
        BMVSlider.value++;
    }
    public void DecreaseBMV()
    {
        BMVSlider.value--;
    }
}
