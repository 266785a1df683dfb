using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

/// <summary>
/// Reads overworld input in FixedUpdate and pause input in Update, keeping held, last-frame and
/// newly-pressed flags for each.
/// </summary>
public class PlayerInputReader : MonoBehaviour
{
    /// <summary>
    /// Each slot takes the first reader whose myReader matches it; later readers with the same
    /// index leave it unchanged.
    /// </summary>
    public static PlayerInputReader inputReader0;
    public static PlayerInputReader inputReader1;
    public static PlayerInputReader inputReader2;
    public static PlayerInputReader inputReader3;
    [HideInInspector] [SerializeField] public int myReader;
    public bool acceptNewInput = true;
    public bool DEBUG_FREEZE_INPUT = false; // Toggle input processing. (This DOES freeze the systems of a character so we have a tool to test pausing)
    public bool anyInput;
    public bool isGamepad;

    [Header("Overworld Movement")]
    public Vector2 movementAxis = Vector2.zero;
    public bool jumpHeld;
    public bool jumpHeldLastFrame;
    public bool jumpDowned;
    public bool dashHeld;
    public bool attackHeld;
    public bool attackHeldLastFrame;
    public bool attackDowned;
    public bool interactHeld;
    private bool interactHeldLastFrame;
    public bool interact;

    [Space(5)]
    [Header("Menu Control. Not effected by Input Freezing.")]
    private bool pauseHeld;
    private bool pauseHeldLastFrame;
    public bool pause;
    public PlayerControls controls;

    #region OnAwake, OnEnable, OnDisable:
    private void Awake()
    {
        // Used to accurately identify space-bound specific inputs:
        if (inputReader0 == null && myReader == 0) inputReader0 = this;
        if (inputReader1 == null && myReader == 1) inputReader1 = this;
        if (inputReader2 == null && myReader == 2) inputReader2 = this;
        if (inputReader3 == null && myReader == 3) inputReader3 = this;
        // Created in Awake, which runs before OnEnable, so Enable always has a controls object.
        controls = new PlayerControls();
    }
    private void OnEnable()
    {
        controls.Enable();
    }
    private void OnDisable()
    {
        controls.Disable();
    }
    #endregion
    void FixedUpdate()
    {
        if (controls == null) { print("Controls are gone. What happened?"); controls = new PlayerControls(); }
        // Freezing stops every overworld flag here, but pause is read in Update and keeps working.
        if (DEBUG_FREEZE_INPUT) return;
        // Always read this one:
        interactHeldLastFrame = interactHeld;
        // Interact is pushing the movement stick or keys up to at least 0.9, so it also counts as
        // movement.
        interactHeld = controls.Overworld.MovementVector.ReadValue<Vector2>().y >= 0.9;
        interact = !interactHeldLastFrame && interactHeld;
        // Interact keeps updating while new input is refused; the other flags keep their last
        // values, but an attack press counts only on its own step.
        if (!acceptNewInput) { attackDowned = false; return; }

        var overworldActions = controls.Overworld;
        movementAxis = overworldActions.MovementVector.ReadValue<Vector2>();

        jumpHeldLastFrame = jumpHeld;
        jumpHeld = overworldActions.Jump.ReadValue<float>() > 0;
        jumpDowned = jumpHeld && !jumpHeldLastFrame;

        attackHeldLastFrame = attackHeld;
        attackHeld = overworldActions.Attack.ReadValue<float>() > 0;
        attackDowned = attackHeld && !attackHeldLastFrame;

        dashHeld = overworldActions.Dash.ReadValue<float>() > 0;

        // Attack counts only on the step it is first pressed, while jump and dash count for as
        // long as they are held.
        anyInput = movementAxis.sqrMagnitude >= 0.01f || overworldActions.Jump.ReadValue<float>() > 0 || attackDowned || overworldActions.Dash.ReadValue<float>() > 0;
    }
    /// <summary>
    /// id picks one entry to ignore: 0 movement, 1 jump, 2 attack, 3 dash. An id outside 0 to 3
    /// ignores none.
    /// </summary>
    public bool AnyInputExcept(int id)
    {
        bool[] inputs = new bool[] { movementAxis.sqrMagnitude >= 0.01f, controls.Overworld.Jump.ReadValue<float>() > 0, attackDowned, controls.Overworld.Dash.ReadValue<float>() > 0 };
        for (int i = 0; i < inputs.Length; i++)
        {
            if (i != id && inputs[i]) return true;
        }
        return false;
    }
    void Update()
    {
        if (controls == null) { print("Controls are gone. What happened?"); controls = new PlayerControls(); }
        // Pausing:
        pauseHeldLastFrame = pauseHeld;
        pauseHeld = controls.Misc.Pause.ReadValue<float>() > 0;
        // True only on the frame pause goes from released to pressed.
        pause = pauseHeld && !pauseHeldLastFrame;

        // Get gamepad status by checking up to one frame before an input is registered:
        if (Keyboard.current != null && Keyboard.current.anyKey.isPressed) isGamepad = false;
        if (Gamepad.current != null)
        {
            for (int i = 0; i < Gamepad.current.allControls.Count; i++)
            {
                InputControl control = Gamepad.current.allControls[i];
                if (control is ButtonControl && ((ButtonControl)control).wasPressedThisFrame) isGamepad = true;
            }
        }

        // Input freezing:
        if (Keyboard.current != null
            && ((Keyboard.current.digit0Key.isPressed) && Keyboard.current.shiftKey.wasPressedThisFrame
            || Keyboard.current.digit0Key.wasPressedThisFrame && Keyboard.current.shiftKey.isPressed))
        {
            // Shift plus 0 toggles the freeze. Either key may be pressed second, or both on the
            // same frame.
            DEBUG_FREEZE_INPUT = !DEBUG_FREEZE_INPUT;
        }
    }
}
