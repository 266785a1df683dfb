/*
 * Shows an on-screen prompt for an input binding path of the form <device>/control[...]. Start
 * hides every child graphic, and DisplayInput hides them again before showing one presentation, so
 * a previous prompt never lingers. Keyboard input shows the key graphic with the control name as
 * text. Gamepad input shows a rotated quad for face buttons or a rotated joystick for stick
 * directions, and falls back to the key-with-text style otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIInputImage : MonoBehaviour
{
    [SerializeField] Transform quad;
    [SerializeField] Transform key;
    [SerializeField] Transform button;
    [SerializeField] Transform joystick;
    [SerializeField] TextMeshProUGUI text;
    // Start is called before the first frame update
    void Start()
    {
        quad.gameObject.SetActive(false);
        key.gameObject.SetActive(false);
        button.gameObject.SetActive(false);
        joystick.gameObject.SetActive(false);
        text.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void DisplayInput(bool gamepad, string input)
    {
        quad.gameObject.SetActive(false);
        key.gameObject.SetActive(false);
        button.gameObject.SetActive(false);
        joystick.gameObject.SetActive(false);
        text.gameObject.SetActive(false);
        if (!gamepad)
        {
            key.gameObject.SetActive(true);
            text.gameObject.SetActive(true);
            text.text = ParseInputBinding(input);
            // Rebuilds the text mesh now, so renderedWidth below measures the new string rather
            // than the previous one.
            text.ForceMeshUpdate();
            RectTransform rect = key.GetComponent<RectTransform>();
            // The key is widened to 1.75 times the text width with a 64-unit minimum, keeping its
            // height: text 40 wide gives 70, text 20 gives 35, raised to 64.
            rect.sizeDelta = new Vector2(Mathf.Clamp(text.renderedWidth * 1.75f, 64, float.PositiveInfinity), rect.sizeDelta.y);
        }
        else
        {
            string binding = ParseInputBinding(input);
            print(binding);
            if (binding.StartsWith("button"))
            {
                quad.gameObject.SetActive(true);
                // Rotation points at the pressed side: East -90, South 180, West 90, and any other
                // suffix 0, so one quad graphic covers all four face buttons.
                if (binding.EndsWith("East"))
                {
                    quad.eulerAngles = new Vector3(0, 0, -90);
                }
                else if (binding.EndsWith("South"))
                {
                    quad.eulerAngles = new Vector3(0, 0, 180);
                }
                else if (binding.EndsWith("West"))
                {
                    quad.eulerAngles = new Vector3(0, 0, 90);
                }
                else
                {
                    quad.eulerAngles = new Vector3(0, 0, 0);
                }
            }
            else if (binding.Contains("Stick"))
            {
                joystick.gameObject.SetActive(true);
                // Only the first slash is cut, so a path like <Gamepad>/leftStick/right parses to
                // leftStick/right, and its suffix sets the joystick rotation the same way.
                if (binding.EndsWith("right"))
                {
                    joystick.eulerAngles = new Vector3(0, 0, -90);
                }
                else if (binding.EndsWith("down"))
                {
                    joystick.eulerAngles = new Vector3(0, 0, 180);
                }
                else if (binding.EndsWith("left"))
                {
                    joystick.eulerAngles = new Vector3(0, 0, 90);
                }
                else
                {
                    joystick.eulerAngles = new Vector3(0, 0, 0);
                }
            }
            else
            {
                key.gameObject.SetActive(true);
                text.gameObject.SetActive(true);
                text.text = ParseInputBinding(input);
                text.ForceMeshUpdate();
                RectTransform rect = key.GetComponent<RectTransform>();
                rect.sizeDelta = new Vector2(Mathf.Clamp(text.renderedWidth * 1.75f, 64, float.PositiveInfinity), rect.sizeDelta.y);
            }
        }
    }

    public string[] ParseInputBindingFull(string bindingString)
    {
        // Returns the device between the first < and > and the control between the first / and
        // first [; if a delimiter is absent, IndexOf gives -1 and Substring can throw.
        return new string[] { bindingString.Substring(bindingString.IndexOf("<") + 1, (bindingString.IndexOf(">") - bindingString.IndexOf("<") - 1)), bindingString.Substring(bindingString.IndexOf("/") + 1, (bindingString.IndexOf("[") - bindingString.IndexOf("/") - 1)) };
    }

    public string ParseInputBinding(string bindingString)
    {
        return bindingString.Substring(bindingString.IndexOf("/") + 1, (bindingString.IndexOf("[") - bindingString.IndexOf("/") - 1));
    }
}
