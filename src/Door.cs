/*
 * Trigger zone that starts the player's scene transition to a named target in a target scene,
 * unless its enter type is none or a transition is already running.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class Door : MonoBehaviour
{

    public enum DoorType
    {
        walkLeft,
        walkRight,
        fall,
        jump,
        interact,
        none,
        wakeUp
    };
    

    void Awake()
    {
        // Keeps x and y and sets z to zero.
        transform.position -= new Vector3(0, 0, transform.position.z);
        if (useGameobjectName) {
             myName = gameObject.name;
        }
        // Both names are stored lower-cased.
        myName = myName.ToLower();
        targetName = targetName.ToLower();
    }

    void Start()
    {
        
    }
    // Update is called once per frame
    void Update()
    {
    }

    void OnTriggerEnter2D(Collider2D collision) {
        PlayerControllerPrototype p = collision.GetComponent<PlayerControllerPrototype>();

        if (p != null && EnterDoorBy != DoorType.none && !p.pState.transitioning) {
            p.StartSceneTransiton(targetName, targetScene, EnterDoorBy, leadsToMenuScene);
        }
    }

    [SerializeField]
    public DoorType EnterDoorBy = DoorType.jump;
    [SerializeField]
    public DoorType ExitDoorBy = DoorType.fall;
    [SerializeField]
    public bool leadsToMenuScene;
    [SerializeField]
    private bool useGameobjectName;
    [SerializeField]
    private string targetScene = "targetScene";
    public string myName;
    public string targetName;
}
