using UnityEngine;

/// <summary>
/// Pickup that unlocks an ability: the HUD shows its note and gives it to the player.
/// </summary>
public class EssentialItem : Interactable
{
    public enum EssentialItems
    { Dash, DoubleJump, WallJump };

    public EssentialItems item;

    public override void Interaction()
    {
        base.Interaction();
        UIManagerPrototype.UIManInstance.CollectEssentialItem(item);
        // The player ends the interaction, which leads to EndInteraction destroying this object.
        FindObjectOfType<PlayerControllerPrototype>().EndInteraction(this);
    }

    public override void EndInteraction()
    {
        base.EndInteraction();
        Destroy(this.gameObject);
    }
}
