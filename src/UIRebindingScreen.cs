/*
 * Restores default bindings on every listed rebinding button and refreshes their labels.
 */
using UnityEngine;

public class UIRebindingScreen : MonoBehaviour
{
    [SerializeField]
    public UIRebindingButton[] myButtons;

    public void ResetToDefault()
    {
        for(int i = 0; i < myButtons.Length; i++)
        {
            myButtons[i].ResetBinding();
        }
    }
}
