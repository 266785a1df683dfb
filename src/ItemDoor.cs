/*
 * Door that opens when the player interacts with it while holding the item named itemName. Its
 * open state is saved by adding a per-scene key to genericSaveBool, and Start reads that key to
 * reopen it when the scene loads.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ItemDoor : Interactable
{
    [SerializeField]
    private Animator anim;
    public string itemName = "defaultCollectable";

    public string myName = "item_door";
    string uniqueName;

    // Start is called before the first frame update
    void Start()
    {
        // This Start replaces Interactable's, so the prompt is hidden here too.
        interactText.gameObject.SetActive(false);
        // Key is myName plus the scene name, so "item_door" in scene "Cave" becomes
        // "item_door_Cave"; two doors sharing myName in one scene share their saved state.
        uniqueName = myName + "_" + SceneManager.GetActiveScene().name;
        if (GameManager.instance.data.genericSaveBool.Contains(uniqueName))
        {
            anim.SetBool("Open", true);
        }
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public override void Interaction()
    {
        base.Interaction();

        // A result other than Mathf.Infinity counts as holding the item; without it the
        // interaction ends at once.
        if (GameManager.instance.CheckIDOfItem(itemName, false) != Mathf.Infinity)
        {
            OpenDoor();
        }
        else
        {
            FindObjectOfType<PlayerControllerPrototype>().EndInteraction(this);
            print("Door is Closed");
        }
    }

    public void OpenDoor()
    {
        print("Door is Open");
        FindObjectOfType<PlayerControllerPrototype>().EndInteraction(this);

        // Checked first so reopening never adds the key twice.
        if (GameManager.instance.data.genericSaveBool.Contains(uniqueName) == false)
            GameManager.instance.data.genericSaveBool.Add(uniqueName);

        anim.SetBool("Open", true);
        touchingPlayerEffect.Stop();
        interactText.gameObject.SetActive(false);
        // Removes only this component, leaving the GameObject and its animator open, so the door
        // cannot be used again.
        Destroy(this);
    }

}
