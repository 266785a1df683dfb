/*
 * Describes a rectangle that CameraController keeps its view inside, and builds the collider that
 * the controller's overlap probe on the Camzone layer detects. Start must run before the
 * controller can find this zone, because Start sets the layer and, when needed, the collider.
 */
using UnityEngine;

public class CameraZone : MonoBehaviour
{
    public Vector2 maxPoint;
    public Vector2 minPoint;
    public Vector2 hitMaxPoint;
    public Vector2 hitMinPoint;
    [SerializeField] public BoxCollider2D box;
    public bool onTheFly;

    // Start is called before the first frame update
    void Start()
    {
        gameObject.layer = LayerMask.NameToLayer("Camzone");
        if(box == null)
        {
            box = GetComponent<BoxCollider2D>();
        }
        // Equal hit points, such as both left at zero, count as unset, so they are derived by
        // insetting the bounds by half the camera's view.
        if(hitMaxPoint == hitMinPoint)
        {
            Vector2 hitBoxSize = new Vector3(1,1);
            var tmpCam = Camera.main;
            var verticalFov = tmpCam.fieldOfView * Mathf.Deg2Rad * 0.5f;

            // sin(v)/sin(π/2 − v) is tan(v), so after the halving y becomes z·tan(half the
            // vertical field of view) and x becomes that times the aspect, keeping the sign of the
            // camera's z. Example: z = -10, fov 60 and aspect 16/9 give y ≈ -5.77 and x ≈ -10.26.
            hitBoxSize.x = tmpCam.transform.position.z * Mathf.Sin(verticalFov) / Mathf.Sin((Mathf.PI / 2) - verticalFov) * (tmpCam.aspect * 2);
            hitBoxSize.y = tmpCam.transform.position.z * Mathf.Sin(verticalFov) / Mathf.Sin((Mathf.PI / 2) - verticalFov) * (2);
            hitBoxSize *= 0.5f;

            hitMaxPoint = maxPoint - hitBoxSize;
            hitMinPoint = minPoint + hitBoxSize;
        }
        // A collider is added only when the object had no BoxCollider2D; it spans hitMinPoint to
        // hitMaxPoint, with its center set as the offset, which is in the object's local space. An
        // existing collider keeps its own shape.
        if(box == null)
        {
            gameObject.AddComponent<BoxCollider2D>();
            box = GetComponent<BoxCollider2D>();
            box.offset = (hitMaxPoint + hitMinPoint) * 0.5f;
            box.size   = (hitMaxPoint - hitMinPoint);
        }
    }

    private void OnDrawGizmosSelected()
    {
        // Previews the derived points without storing them; the fixed markers below show the
        // stored bounds and hit points.
        if (onTheFly)
        {
            Vector2 hitBoxSize = new Vector3(1, 1);
            var tmpCam = Camera.main;
            var verticalFov = tmpCam.fieldOfView * Mathf.Deg2Rad * 0.5f;

            hitBoxSize.x = tmpCam.transform.position.z * Mathf.Sin(verticalFov) / Mathf.Sin((Mathf.PI / 2) - verticalFov) * (tmpCam.aspect * 2);
            hitBoxSize.y = tmpCam.transform.position.z * Mathf.Sin(verticalFov) / Mathf.Sin((Mathf.PI / 2) - verticalFov) * (2);
            hitBoxSize *= 0.5f;

            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(maxPoint - hitBoxSize, 2);
            Gizmos.color = Color.cyan;
            Gizmos.DrawWireSphere(minPoint + hitBoxSize, 2);
            Gizmos.color = Color.green;
            Gizmos.DrawWireCube((maxPoint + minPoint) * 0.5f, maxPoint - minPoint - hitBoxSize * 2);
        }

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(maxPoint,2);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(minPoint, 2);
        Gizmos.color = Color.red + new Color(0, 0.2f, 0.2f, 0);
        Gizmos.DrawWireSphere(hitMaxPoint, 1.5f);
        Gizmos.color = Color.blue + new Color(0.2f, 0.2f, 0, 0);
        Gizmos.DrawWireSphere(hitMinPoint, 1.5f);
    }
}
