/*
 * Builds the game's input actions in code, in a new InputActionAsset. The asset has an Overworld
 * map, with a movement vector and the Jump, Attack, Dash and Interact buttons, and a Misc map with
 * Pause. Every action gets one keyboard binding and one gamepad binding, each tagged with its
 * control-scheme group. The constructor then finds each map and action again by name and keeps
 * them in readonly fields, which the OverworldActions and MiscActions structs hand out. The
 * actions stay disabled until Enable is called, either on the whole asset or on one map through
 * its struct, and Dispose destroys the asset.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The class the Input System generates from the PlayerControls input actions asset. For every
/// action binding 0 is the keyboard one and binding 1 the gamepad one; MovementVector holds a
/// keyboard and a gamepad composite, entries 0-4 and 5-9 (header, up, down, left, right).
/// </summary>
public class @PlayerControls : IDisposable
{
    public InputActionAsset asset { get; }
    public @PlayerControls()
    {
        asset = ScriptableObject.CreateInstance<InputActionAsset>();
        asset.name = "PlayerControls";
        InputActionMap overworld = asset.AddActionMap("Overworld");
        InputAction movementVector = overworld.AddAction("MovementVector");
        // The order of these two calls sets the binding indices: swapping them would put the
        // gamepad composite at entries 0-4.
        movementVector.AddCompositeBinding("2DVector(mode=1)")
            .With("up", "<Keyboard>/w", groups: "Keyboard")
            .With("down", "<Keyboard>/s", groups: "Keyboard")
            .With("left", "<Keyboard>/a", groups: "Keyboard")
            .With("right", "<Keyboard>/d", groups: "Keyboard");
        movementVector.AddCompositeBinding("2DVector(mode=1)")
            .With("up", "<Gamepad>/leftStick/up", groups: "Gamepad")
            .With("down", "<Gamepad>/leftStick/down", groups: "Gamepad")
            .With("left", "<Gamepad>/leftStick/left", groups: "Gamepad")
            .With("right", "<Gamepad>/leftStick/right", groups: "Gamepad");
        AddButton(overworld, "Jump", "<Keyboard>/space", "<Gamepad>/buttonSouth");
        AddButton(overworld, "Attack", "<Keyboard>/j", "<Gamepad>/buttonWest");
        AddButton(overworld, "Dash", "<Keyboard>/k", "<Gamepad>/rightTrigger");
        // Interact uses the same W key and stick-up direction as the up part of MovementVector, so
        // one press drives both actions.
        AddButton(overworld, "Interact", "<Keyboard>/w", "<Gamepad>/leftStick/up");
        InputActionMap misc = asset.AddActionMap("Misc");
        AddButton(misc, "Pause", "<Keyboard>/escape", "<Gamepad>/start");

        // Overworld
        m_Overworld = asset.FindActionMap("Overworld", throwIfNotFound: true);
        // With throwIfNotFound, renaming an action in the calls above but not here makes the
        // constructor throw, rather than leave a null field.
        m_Overworld_MovementVector = m_Overworld.FindAction("MovementVector", throwIfNotFound: true);
        m_Overworld_Jump = m_Overworld.FindAction("Jump", throwIfNotFound: true);
        m_Overworld_Attack = m_Overworld.FindAction("Attack", throwIfNotFound: true);
        m_Overworld_Dash = m_Overworld.FindAction("Dash", throwIfNotFound: true);
        m_Overworld_Interact = m_Overworld.FindAction("Interact", throwIfNotFound: true);
        // Misc
        m_Misc = asset.FindActionMap("Misc", throwIfNotFound: true);
        m_Misc_Pause = m_Misc.FindAction("Pause", throwIfNotFound: true);
    }

    /// <summary>
    /// The keyboard binding is added first, so it gets index 0 and the gamepad binding index 1;
    /// swapping the two calls swaps the indices.
    /// </summary>
    static void AddButton(InputActionMap map, string name, string keyboard, string gamepad)
    {
        InputAction action = map.AddAction(name);
        action.AddBinding(keyboard, groups: "Keyboard");
        action.AddBinding(gamepad, groups: "Gamepad");
    }

    public void Dispose()
    {
        UnityEngine.Object.Destroy(asset);
    }

    public void Enable()
    {
        asset.Enable();
    }

    public void Disable()
    {
        asset.Disable();
    }

    // Overworld
    private readonly InputActionMap m_Overworld;
    private readonly InputAction m_Overworld_MovementVector;
    private readonly InputAction m_Overworld_Jump;
    private readonly InputAction m_Overworld_Attack;
    private readonly InputAction m_Overworld_Dash;
    private readonly InputAction m_Overworld_Interact;
    /// <summary>
    /// Holds only a reference to its PlayerControls, so every copy reads the same actions,
    /// including the new one made on each read of Overworld.
    /// </summary>
    public struct OverworldActions
    {
        private @PlayerControls m_Wrapper;
        public OverworldActions(@PlayerControls wrapper) { m_Wrapper = wrapper; }
        public InputAction @MovementVector => m_Wrapper.m_Overworld_MovementVector;
        public InputAction @Jump => m_Wrapper.m_Overworld_Jump;
        public InputAction @Attack => m_Wrapper.m_Overworld_Attack;
        public InputAction @Dash => m_Wrapper.m_Overworld_Dash;
        public InputAction @Interact => m_Wrapper.m_Overworld_Interact;
        public InputActionMap Get() { return m_Wrapper.m_Overworld; }
        /// <summary>
        /// Enabling through the struct enables only this map; the Misc map keeps its own enabled
        /// state.
        /// </summary>
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
    }
    public OverworldActions @Overworld => new OverworldActions(this);

    // Misc
    private readonly InputActionMap m_Misc;
    private readonly InputAction m_Misc_Pause;
    public struct MiscActions
    {
        private @PlayerControls m_Wrapper;
        public MiscActions(@PlayerControls wrapper) { m_Wrapper = wrapper; }
        public InputAction @Pause => m_Wrapper.m_Misc_Pause;
        public InputActionMap Get() { return m_Wrapper.m_Misc; }
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
    }
    public MiscActions @Misc => new MiscActions(this);
}
