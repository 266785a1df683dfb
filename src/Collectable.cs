/*
 * A pickup whose collection is stored under its item name and scene build index, so a collected
 * item destroys itself whenever its scene loads again. If GameManager is not ready in Awake,
 * FixedUpdate repeats the check once it is.
 */
using UnityEngine;

public class Collectable : Interactable
{
    public string itemName = "defaultCollectable";
    public Sprite itemImage;

    private string uniqueName;

    /// <summary>
    /// Set once the saved-state check has run, so the check runs at most once per instance.
    /// </summary>
    private bool checkComplete;

    private void Awake()
    {
        uniqueName = itemName + "_scene_" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
        if(GameManager.instance != null)
        {
            if (GameManager.instance.data.itemsCollected.Contains(uniqueName))
            {
                print(itemName + " has already been collected");
                Destroy(this.gameObject);
            }
            checkComplete = true;
        }
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if(GameManager.instance != null && !checkComplete)
        {
            if (GameManager.instance.data.itemsCollected.Contains(uniqueName))
            {
                print(itemName + " has already been collected");
                Destroy(this.gameObject);
            }
            checkComplete = true;
        }
    }

    public override void Interaction()
    {
        base.Interaction();
        var dInstance = GameManager.instance.data;
        if (!dInstance.itemsCollected.Contains(uniqueName))
        {
            CollectThis(dInstance);
            // Collection is recorded here; the object itself is destroyed in EndInteraction.
            FindObjectOfType<PlayerControllerPrototype>().EndInteraction(this);
        }
        else
        {
            FindObjectOfType<PlayerControllerPrototype>().EndInteraction(this);
            print(itemName + " has already been collected, and somehow got past initial check. Could be a bug. Check Complete was " + checkComplete);
            Destroy(this.gameObject);
        }
    }

    public override void EndInteraction()
    {
        base.EndInteraction();
        Destroy(this.gameObject);
    }

    public void CollectThis(GameData dataInstance)
    {
        dataInstance.itemsCollected.Add(uniqueName);
        // Each name added to itemsCollected is matched by one entry here, so the two lists grow
        // together.
        dataInstance.itemsCollectedImages.Add("Placeholder");
        FindObjectOfType<UIManagerPrototype>().CollectItem(itemName, itemImage);
    }
}
