/*
 * Checks the input path end to end. EngineHost.Hold, Release and SetStick change the simulated
 * device state, EngineHost.Frame advances the engine, and then the fields of PlayerInputReader,
 * the rebinding buttons or the tutorial prompt are read. The rebinding test also checks that
 * bindings changed through the buttons reach the reader's own controls and that a reset brings the
 * defaults back. The tutorial test drives UITutorial with nothing but the player's state flags,
 * its position and the device last used.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class InputTests : EngineTest
{
    static PlayerInputReader NewReader() { return new GameObject("Input").AddComponent<PlayerInputReader>(); }

    [Fact]
    public void J5_KeysAndGamepadReachTheReader()
    {
        PlayerInputReader reader = NewReader();
        EngineHost.Hold("<Keyboard>/d");
        EngineHost.Hold("<Keyboard>/space");
        // A single frame after the press, jump shows as both held and downed.
        EngineHost.Frame();
        Assert.Equal(new Vector2(1, 0), reader.movementAxis);
        Assert.True(reader.jumpHeld && reader.jumpDowned && reader.anyInput);
        EngineHost.Release("<Keyboard>/d");
        EngineHost.Release("<Keyboard>/space");
        EngineHost.Hold("<Keyboard>/j");
        EngineHost.Frame();
        // The release shows in the next frame: jumpHeld clears, while J registers as a fresh
        // attack.
        Assert.True(reader.attackDowned && !reader.jumpHeld);
        // Attack is the only action pressed, so excluding it leaves no input. Passing another
        // value, 0, still sees the attack.
        Assert.False(reader.AnyInputExcept(InputRefs.Actions.Attack));
        Assert.True(reader.AnyInputExcept(0));
        EngineHost.Hold("<Keyboard>/k");
        EngineHost.Hold("<Keyboard>/w");
        EngineHost.Hold("<Keyboard>/escape");
        EngineHost.Frame();
        // In the second frame of the hold, attackDowned has dropped while attackHeld stays. W and
        // escape give interact and pause on their first frame only, while interactHeld lasts.
        Assert.True(reader.attackHeld && !reader.attackDowned && reader.dashHeld);
        Assert.True(reader.interactHeld && reader.interact && reader.pause);
        EngineHost.Frame();
        Assert.True(reader.interactHeld && !reader.interact && !reader.pause);
        Assert.False(reader.isGamepad);

        foreach (string key in new[] { "j", "k", "w", "escape" }) EngineHost.Release("<Keyboard>/" + key);
        EngineHost.Frame();
        // A stick push switches the reader to the gamepad. Each axis of (-0.8, 0.95) comes out as
        // a whole -1 or 1, and pushing up also counts as interact.
        EngineHost.SetStick("<Gamepad>/leftStick", new Vector2(-0.8f, 0.95f));
        EngineHost.Frame();
        Assert.True(reader.isGamepad && reader.interact);
        Assert.Equal(new Vector2(-1, 1), reader.movementAxis);

        // Shift then 0 freezes the overworld flags; pause keeps working. Shift is also Fire3.
        EngineHost.Hold("<Keyboard>/leftShift");
        EngineHost.Frame();
        // Pressing shift switches the reader back to the keyboard.
        Assert.True(Input.GetButton("Fire3") && !reader.isGamepad);
        EngineHost.Hold("<Keyboard>/0");
        EngineHost.Frame();
        Assert.True(reader.DEBUG_FREEZE_INPUT);
        // The stick is released, yet the movement axis stays at (-1, 1) because of the freeze. The
        // gamepad start button still pauses and switches back to the gamepad.
        EngineHost.SetStick("<Gamepad>/leftStick", Vector2.zero);
        EngineHost.Hold("<Gamepad>/start");
        EngineHost.Frame();
        Assert.True(reader.pause && reader.isGamepad);
        Assert.Equal(new Vector2(-1, 1), reader.movementAxis);
    }

    /// <summary>
    /// Builds a rebinding button on its own object and fills its serialized fields. The button gets
    /// the action, the label that shows the binding and the object shown while it waits for a key.
    /// </summary>
    static UIRebindingButton RebindButton(InputAction action, int bindingIndex, out TextMeshProUGUI label)
    {
        UIRebindingButton button = new GameObject("Rebind " + action.name).AddComponent<UIRebindingButton>();
        Set(button, "actionToRebind", InputActionReference.Create(action));
        Set(button, "inputText", label = new GameObject("Label").AddComponent<TextMeshProUGUI>());
        Set(button, "startObject", new GameObject("Press to rebind"));
        button.bindingIndex = bindingIndex;
        return button;
    }

    [Fact]
    public void J6_RebindingTakesTheNextKeyAndResets()
    {
        PlayerInputReader reader = NewReader();
        // The buttons rebind a PlayerControls of their own, and the test expects the new bindings
        // to reach the reader's controls as well.
        PlayerControls inputAsset = new PlayerControls();
        // Jump uses bindingIndex -1, and the movement composite uses index 2, whose label starts
        // as "A".
        UIRebindingButton jump = RebindButton(inputAsset.Overworld.Jump, -1, out TextMeshProUGUI jumpLabel);
        UIRebindingButton left = RebindButton(inputAsset.Overworld.MovementVector, 2, out TextMeshProUGUI leftLabel);
        UIRebindingScreen screen = new GameObject("Rebinding").AddComponent<UIRebindingScreen>();
        screen.myButtons = new[] { jump, left };
        // One frame lets the buttons write the current bindings into their labels.
        EngineHost.Frame();
        Assert.Equal("Space", jumpLabel.text);
        Assert.Equal("A", leftLabel.text);

        // While waiting for a key, the reader is disabled. A gamepad button is not taken: after 10
        // frames the label still reads Space.
        jump.StartRebind();
        Assert.False(reader.enabled);
        EngineHost.Hold("<Gamepad>/buttonNorth");
        EngineHost.Frames(10);
        Assert.Equal("Space", jumpLabel.text);
        EngineHost.Hold("<Keyboard>/l");
        EngineHost.Frames(10);
        Assert.Equal("L", jumpLabel.text);
        // Once L is taken, the reader is enabled again, and the L still held counts as jump.
        Assert.True(reader.enabled && reader.jumpHeld);

        left.StartRebind();
        // Escape cancels the rebind: the label keeps "A" and the reader comes back on.
        EngineHost.Hold("<Keyboard>/escape");
        EngineHost.Frame();
        Assert.Equal("A", leftLabel.text);
        Assert.True(reader.enabled);
        left.StartRebind();
        EngineHost.Hold("<Keyboard>/h");
        EngineHost.Frames(10);
        Assert.Equal("H", leftLabel.text);
        // H now moves the player left, while the right binding stays d.
        Assert.Equal(new Vector2(-1, 0), reader.movementAxis);
        Assert.Equal("<Keyboard>/d", reader.controls.Overworld.MovementVector.bindings[4].effectivePath);

        // ResetToDefault restores both labels and puts the reader's left binding back on A.
        screen.ResetToDefault();
        Assert.Equal("Space", jumpLabel.text);
        Assert.Equal("A", leftLabel.text);
        Assert.Equal("<Keyboard>/a", reader.controls.Overworld.MovementVector.bindings[3].effectivePath);
    }

    [Fact]
    public void J7_PromptsFollowTheTutorial()
    {
        PlayerInputReader reader = NewReader();
        PlayerControllerPrototype player = new GameObject("Player").AddComponent<PlayerControllerPrototype>();
        player.enabled = false; // its physics is not part of this job; the tutorial reads only state and position
        player.pState = player.gameObject.AddComponent<PlayerStatesPrototype>();
        player.pState.lyingDown = true;

        GameObject prompt = new GameObject("Prompt");
        Transform quad = new GameObject("Quad").transform, joystick = new GameObject("Joystick").transform;
        RectTransform key = new GameObject("Key", typeof(RectTransform)).GetComponent<RectTransform>();
        TextMeshProUGUI keyText = new GameObject("KeyText").AddComponent<TextMeshProUGUI>();
        // The prompt's images and its key text become children of the prompt, which is then placed
        // under the tutorial object.
        foreach (Transform t in new[] { quad, joystick, key, keyText.transform }) t.SetParent(prompt.transform);
        UIInputImage image = prompt.AddComponent<UIInputImage>();
        Set(image, "quad", quad);
        Set(image, "key", key);
        Set(image, "button", new GameObject("Button").transform);
        Set(image, "joystick", joystick);
        Set(image, "text", keyText);
        GameObject tutorialObject = new GameObject("Tutorial");
        prompt.transform.SetParent(tutorialObject.transform);
        TextMeshProUGUI tutorialText = new GameObject("Text").AddComponent<TextMeshProUGUI>();
        tutorialText.transform.SetParent(tutorialObject.transform);
        UITutorial tutorial = tutorialObject.AddComponent<UITutorial>();
        Set(tutorial, "inpImage", image);
        Set(tutorial, "tutorialText", tutorialText);
        CanvasRenderer fade = tutorialText.GetComponent<CanvasRenderer>();
        GameObject later = Object.Instantiate(tutorialObject); // the same tutorial in a later load
        later.SetActive(false);

        // After 245 frames, the first step asks to get up with w. The key image is 64 wide, and
        // the text is still fully faded; it starts to appear within the next 10 frames.
        EngineHost.Frames(245);
        Assert.Equal("To Get Up", tutorialText.text);
        Assert.Equal("w", keyText.text);
        Assert.Equal(64, key.sizeDelta.x);
        Assert.Equal(0, fade.GetAlpha());
        EngineHost.Frames(10);
        Assert.True(fade.GetAlpha() > 0);

        // A gamepad button switches the prompt from the key image to the joystick image.
        EngineHost.Hold("<Gamepad>/buttonSouth");
        EngineHost.Frame();
        Assert.True(joystick.gameObject.activeSelf && !key.gameObject.activeSelf);
        player.pState.lyingDown = false;
        EngineHost.Frames(60);
        // Once the player stands, the step moves on to jumping. The quad is shown, turned 180
        // degrees about z.
        Assert.Equal("To Jump", tutorialText.text);
        Assert.True(quad.gameObject.activeSelf);
        Assert.Equal(180, quad.eulerAngles.z, 3);
        // Showing binding 9 of the movement composite turns the joystick image to 270 degrees.
        image.DisplayInput(true, reader.controls.Overworld.MovementVector.bindings[9].ToString());
        Assert.Equal(270, joystick.eulerAngles.z, 3);

        EngineHost.Release("<Gamepad>/buttonSouth");
        EngineHost.Hold("<Keyboard>/space");
        // Moving the player to x 40 moves the step on to attacking with j and marks the tutorial
        // complete in the saved data.
        player.transform.position = new Vector3(40, 0, 0);
        EngineHost.Frames(60);
        Assert.Equal("To Attack", tutorialText.text);
        Assert.Equal("j", keyText.text);
        Assert.True(GameManager.instance.data.completeTutorial);
        // At x 61 the tutorial object removes itself. A destroyed object converts to false, so
        // Assert.False passes.
        player.transform.position = new Vector3(61, 0, 0);
        EngineHost.Frames(60);
        Assert.False(tutorial);

        // The copy made earlier, activated only now that the tutorial is complete, removes itself
        // within one frame.
        later.SetActive(true);
        EngineHost.Frame();
        Assert.False(later);
    }
}
