/*
 * Holds public boolean flags for movement and attack states; the class has no logic, so they
 * change only from outside.
 */
using UnityEngine;

public class PlayerStatesPrototype : MonoBehaviour
{
    public bool transitioning;
    public bool wallSliding;
    public bool quickStepping;
    public bool momentumMode;
    public bool wallClimbing;
    public bool blinkAttacking;
    public bool blinkAttackingLastFrame;
    public bool momentumSkidding;
    public bool lyingDown;
    public bool inAttackAnimation;
}
