/*
 * Copies a lever's flipped state each frame into the bool parameter boolToControl on
 * animToControl, inverted when invert is set; nothing is written while no animator is assigned.
 */
using UnityEngine;

public class LeverBasedAnimator : MonoBehaviour
{

    [SerializeField]
    public Lever lever;

    [SerializeField]
    public bool invert = false;

    [SerializeField]
    public string boolToControl;

    [SerializeField]
    public Animator animToControl;

    void Update()
    {
        if (animToControl != null)
        {
            if (invert)
                animToControl.SetBool(boolToControl, !lever.flipped);
            else
            animToControl.SetBool(boolToControl, lever.flipped);
        }
    }
}
