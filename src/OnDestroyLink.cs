using UnityEngine;

/// <summary>
/// Takes linkedObject down with this object, e.g. a spawner goes when the enemy it spawned dies.
/// </summary>
public class OnDestroyLink : MonoBehaviour
{
    public GameObject linkedObject;

    private void OnDestroy()
    {
        // The linked object may already be gone, e.g. when the whole scene unloads.
        if (linkedObject != null)
        {
            Destroy(linkedObject);
        }
    }
}
