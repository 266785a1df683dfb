/*
 * Moves the EventSystem selection to a chosen object whenever a screen's content is enabled, so
 * keyboard and gamepad navigation starts there; UIScreen fills in both fields.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIScreenContent : MonoBehaviour
{
    [HideInInspector]
    public GameObject firstSelected;

    [HideInInspector]
    public EventSystem evSys;

    private void OnEnable()
    {
        if(evSys != null)
        {
            if(firstSelected != null)
            {
                evSys.SetSelectedGameObject(firstSelected);
            }
        }
    }
}
