/*
 * A single persistent camera follows the player and, once it sits inside a CameraZone's bounds,
 * stays clamped to them. Each MoveCamera step runs from Update or FixedUpdate, chosen by
 * everyFrame. The step picks the zone under the player with a physics overlap and checks whether
 * the camera already lies inside that zone. It then either follows the target directly or first
 * eases toward the nearest in-bounds point. A zone change also swaps the ambience when the new
 * zone carries an AmbienceExtension.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public static CameraController cam;
    public bool everyFrame;
    [SerializeField] private float minSpeed;
    [SerializeField] private float maxSpeed;
    [SerializeField] private float acceleration;
    [SerializeField] public Transform target;
    [SerializeField] public Transform player;
    [SerializeField] private AmbiencePlayer ambiencePlayer;
    public bool inClamp;
    public CameraZone camzone;
    public CameraZone prevCamzone;
    /// <summary>
    /// Counts down by one per MoveCamera call; while it is above zero the camera snaps straight
    /// onto the target instead of easing.
    /// </summary>
    public float tpForNextFrames;

    private void Awake()
    {
        
        // Depth is fixed at z = -19 before the duplicate check, and every later move keeps this z
        // and changes only x and y.
        transform.position = new Vector3(transform.position.x, transform.position.y, -19);
        if (cam == null)
        {
            DontDestroyOnLoad(this.gameObject);
            cam = this;
        }
        else
        {
            Destroy(this.gameObject);
        }

        if(ambiencePlayer == null)
        {
            ambiencePlayer = GetComponent<AmbiencePlayer>();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        if (player == null)
        {
            player = PlayerControllerPrototype.protoPlayer.transform;
        }
        if (player != null)
        {
            target = player.transform;
        }
        FindInitialCamzone();
    }

    public void SpecialForceIntoCamzone()
    {
        // A zero-radius probe finds only zones containing the player's exact position; radius 3 is
        // a wider retry, and the clamp below is skipped when neither finds a zone.
        SetCamzoneAt(player.position);
        if (camzone == null)
        {
            print("NO CAMZONE FOUND. EXPANDING SEARCH");
            SetCamzoneAt(player.position, 3);
        }

        if (camzone != null)
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, camzone.minPoint.x, camzone.maxPoint.x), Mathf.Clamp(transform.position.y, camzone.minPoint.y, camzone.maxPoint.y), transform.position.z);
    }

    // Update is called once per frame
    void Update()
    {
        if (everyFrame)
        {
            MoveCamera();
        }
    }

    private void FixedUpdate()
    {
        if (!everyFrame)
        {
            MoveCamera();
        }
    }

    void FindInitialCamzone()
    {
        // Runs one full step during Start, so camzone is already set before the first Update or
        // FixedUpdate.
        MoveCamera();
    }

    void MoveCamera()
    {
        if(player == null)
        {
            player = PlayerControllerPrototype.protoPlayer.transform;
        }
        if(player != null && target == null)
        {
            target = player.transform;
        }
        if (target == null)
        {
            return;
        }
        // Speed scales with distance and is clamped. For example, 4 units away with acceleration 2
        // gives 8, and with minSpeed 1 and maxSpeed 6 the camera moves at 6 units per second.
        float distance = Vector2.Distance(target.position, transform.position) * acceleration;

        distance = Mathf.Clamp(distance,minSpeed, maxSpeed);

        SetCamzoneAt(player.position);
        SetInClamp();
        // With no zone found yet there are no bounds to ease into, so the camera follows.
        if (inClamp || camzone == null)
        {
            MoveToTarget(distance);
        }
        else
        {
            MoveToCamzone();
        }
        if (tpForNextFrames > 0)
        {
            // The snap keeps the camera's own z and runs after the move; when inClamp is true the
            // clamp below still pulls the result into the zone.
            transform.position = target.position + new Vector3(0, 0, transform.position.z);
            tpForNextFrames -= 1;
        }

        if(camzone != null && inClamp)
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, camzone.minPoint.x, camzone.maxPoint.x), Mathf.Clamp(transform.position.y, camzone.minPoint.y, camzone.maxPoint.y), transform.position.z);

    }

    void SetCamzoneAt(Vector2 position, float radius = 0)
    {
        var hits = Physics2D.OverlapCircleAll(position, radius, LayerMask.GetMask("Camzone"));
        // With overlapping zones, the first zone that is neither current nor previous takes over,
        // and the old current zone becomes previous. If every hit is one of those two, nothing
        // changes, so the camera keeps the zone it just entered until the player leaves the
        // overlap.
        if (hits.Length > 1)
        {
            for(int i = 0; i < hits.Length; i += 1)
            {
                var zone = hits[i].GetComponent<CameraZone>();
                if (zone != camzone && zone != prevCamzone)
                {
                    prevCamzone = camzone;
                    camzone = zone;
                    if(ambiencePlayer != null)
                    {
                        AmbienceExtension extension = camzone.GetComponent<AmbienceExtension>();
                        if (extension != null)
                        {
                            ambiencePlayer.SetAmbience(extension);
                        }
                    }
                    return;
                }
            }
        }
        else if(hits.Length == 1)
        {
            // A single zone becomes both current and previous, and its ambience is set again on
            // every such call, not only when the zone changes. With no hits, camzone keeps its
            // last value.
            camzone = hits[0].GetComponent<CameraZone>();
            prevCamzone = camzone;
            if (ambiencePlayer != null)
            {
                AmbienceExtension extension = camzone.GetComponent<AmbienceExtension>();
                if (extension != null)
                {
                    ambiencePlayer.SetAmbience(extension);
                }
            }
        }
    }

    void SetInClamp()
    {
        if (camzone != null)
        {
            // True only when clamping to the zone would leave the position unchanged, that is,
            // when the camera already lies between minPoint and maxPoint.
            inClamp = (transform.position == new Vector3(Mathf.Clamp(transform.position.x, camzone.minPoint.x, camzone.maxPoint.x), Mathf.Clamp(transform.position.y, camzone.minPoint.y, camzone.maxPoint.y), transform.position.z));
        }
    }

    void MoveToTarget(float speed)
    {
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(0,0,transform.position.z) + target.position, speed * Time.deltaTime);
    }

    void MoveToCamzone()
    {
        // Uses z 0 so the camera's own z can be added back below; speed follows the MoveCamera
        // rule but uses the distance to this clamped point.
        var camzonePoint = new Vector3(Mathf.Clamp(target.position.x, camzone.minPoint.x, camzone.maxPoint.x), Mathf.Clamp(target.position.y, camzone.minPoint.y, camzone.maxPoint.y), 0);

        var distance = Vector2.Distance(camzonePoint, transform.position) * acceleration;
        distance = Mathf.Clamp(distance, minSpeed, maxSpeed);

        transform.position = Vector3.MoveTowards(transform.position,new Vector3(0,0, transform.position.z) + camzonePoint, distance * Time.deltaTime);
    }

    private void OnDrawGizmosSelected()
    {
    }
}
