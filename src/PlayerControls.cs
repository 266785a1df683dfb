// Placeholder until the Input issue writes it.
using UnityEngine.InputSystem;

public class PlayerControls
{
    public InputActionAsset asset { get; }
    public OverworldActions Overworld { get; } = new OverworldActions();
    public MiscActions Misc { get; } = new MiscActions();
    public void Enable() { }
    public void Disable() { }
    public class OverworldActions
    {
        public InputAction MovementVector { get; } = new InputAction();
        public InputAction Jump { get; } = new InputAction();
        public InputAction Attack { get; } = new InputAction();
        public InputAction Dash { get; } = new InputAction();
        public InputAction Interact { get; } = new InputAction();
    }
    public class MiscActions
    {
        public InputAction Pause { get; } = new InputAction();
    }
}
