using UnityEngine;

/// <summary>
/// Flashes a SpriteRenderer between a colour and its original colour, counted in fixed steps,
/// then puts the original colour back and removes itself.
/// </summary>
public class FlashColor : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private Color originalColor;
    private Color flashColor;
    private int flashSteps;
    private int durationSteps;
    private int stepsFlashed;
    private bool finished;

    public static void CreateFlashColor(SpriteRenderer renderer, int flashSteps, int durationSteps, Color color)
    {
        // A flash already running on this renderer is restarted and keeps the colour it stored,
        // since the renderer may be showing the flash colour right now. One that has finished
        // this frame is already on its way out, so a new one takes over.
        FlashColor flash = renderer.GetComponent<FlashColor>();
        if (flash == null || flash.finished)
        {
            flash = renderer.gameObject.AddComponent<FlashColor>();
            flash.spriteRenderer = renderer;
            flash.originalColor = renderer.color;
        }
        flash.flashColor = color;
        flash.flashSteps = Mathf.Max(1, flashSteps);
        flash.durationSteps = durationSteps;
        flash.stepsFlashed = 0;
        renderer.color = color;
    }

    private void FixedUpdate()
    {
        if (finished)
        {
            return;
        }
        stepsFlashed++;
        if (stepsFlashed >= durationSteps)
        {
            spriteRenderer.color = originalColor;
            finished = true;
            Destroy(this);
            return;
        }
        // Turns of flashSteps steps: even turns show the flash colour, odd turns the original.
        // With 5 flash steps, steps 0-4 flash, 5-9 do not, 10-14 flash again.
        spriteRenderer.color = (stepsFlashed / flashSteps) % 2 == 0 ? flashColor : originalColor;
    }
}
