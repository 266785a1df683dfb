using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Selection visual of the menus: it moves onto whatever the EventSystem has selected.
/// </summary>
public class UISelectionTracker : MonoBehaviour
{
    void Update()
    {
        // Stays where it was while nothing is selected.
        EventSystem eventSystem = EventSystem.current;
        if (eventSystem != null && eventSystem.currentSelectedGameObject != null)
        {
            transform.position = eventSystem.currentSelectedGameObject.transform.position;
        }
    }
}
