using UnityEngine;

public class DestroyAfterDelay : MonoBehaviour
{
    [SerializeField]
    public float delay;
    // Start is called before the first frame update
    void Start()
    {
        // A delay of zero destroys the object at the end of the current frame.
        Destroy(gameObject, delay);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
