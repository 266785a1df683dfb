/*
 * Shows and changes one binding of an input action, in either the keyboard slot or the gamepad
 * slot. On start it rebuilds the action reference against the input reader's live controls asset,
 * so overrides land on the actions the game reads, then prints the current binding. StartRebind
 * listens for a new control with gameplay input switched off. EndRebind runs on completion, cancel
 * or reset: it disposes the operation, restores input and refreshes the label.
 */
using UnityEngine;
using TMPro;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;

public class UIRebindingButton : MonoBehaviour
{
    /// <summary>
    /// Picks the binding slot: 0 when false, 1 when true.
    /// </summary>
    public bool gamePad;

    [SerializeField]
    private InputActionReference actionToRebind;

    private InputActionReference actualActionToRebind;

    [SerializeField]
    private TextMeshProUGUI inputText;

    [SerializeField]
    private GameObject startObject;

    /// <summary>
    /// -1 means a plain binding; any other value is the part number inside a 2D vector composite.
    /// </summary>
    [SerializeField]
    public int bindingIndex = -1;

    private InputActionRebindingExtensions.RebindingOperation rebindOperation;

    private bool success = false;

    void Start()
    {
        try
        {
            // If anything here throws, the exception is swallowed and success stays false.
            actualActionToRebind = new InputActionReference();
            actualActionToRebind.Set(PlayerInputReader.inputReader0.controls.asset, actionToRebind.action.actionMap.name, actionToRebind.action.name);
            success = true;
        }catch{}
        int index = 0;
        if (gamePad)
        {
            index = 1;
        }
        
        if(bindingIndex == -1)
        { 
            inputText.text = InputControlPath.ToHumanReadableString(actualActionToRebind.action.bindings[index].effectivePath, InputControlPath.HumanReadableStringOptions.OmitDevice);
        }
        else if (string.Equals(actionToRebind.action.bindings[0].effectivePath, "2DVector(mode=1)", System.StringComparison.OrdinalIgnoreCase))
        {
            // Each 2D vector composite takes five entries, the composite and its four parts, so
            // the slot picks the block and bindingIndex picks the part after the header. The
            // gamepad slot with bindingIndex 2 gives 1*5 + 2 + 1 = 8.
            index = index * 5 + bindingIndex + 1;
            inputText.text = InputControlPath.ToHumanReadableString(actualActionToRebind.action.bindings[index].effectivePath, InputControlPath.HumanReadableStringOptions.OmitDevice);
        }
        else
        {
            // A part index on an action that isn't such a composite only logs an error and leaves
            // the label as it is.
            Debug.LogError("OH GOD OF FUCK WHAT THE FUCK IS A " + actualActionToRebind.action.bindings[0].effectivePath + " WHAT DO WE DO WITH THIS AAAAAAA");
        }
    }

    void Update()
    {

    }

    public void StartRebind()
    {
        startObject.SetActive(false);
        // Switched off while listening so the pressed control doesn't also act in game; EndRebind
        // turns it back on.
        PlayerInputReader.inputReader0.enabled = false;
        string deviceString = "<Gamepad>";
        int index = 0;
        if (gamePad)
        {
            deviceString = "<Keyboard>";
            index = 1;
        }

        if (bindingIndex != -1)
        {
            if (string.Equals(actionToRebind.action.bindings[0].effectivePath, "2DVector(mode=1)", System.StringComparison.OrdinalIgnoreCase))
            {
                index = index * 5 + bindingIndex + 1;
            }
            else
            {
                Debug.LogError("OH GOD OF FUCK WHAT THE FUCK IS A " + actualActionToRebind.action.bindings[0].effectivePath + " WHAT DO WE DO WITH THIS AAAAAAA");
            }
        }


        // Escape cancels, while pointer movement and the other device's controls are ignored.
        // After a match it waits 0.1 s for a better one before completing.
        rebindOperation = actualActionToRebind.action.PerformInteractiveRebinding(index)
            .WithCancelingThrough("<Keyboard>/Escape")
            .WithControlsExcluding("<Pointer>/Position")
            .WithControlsExcluding(deviceString)
            .WithTargetBinding(index)
            .OnMatchWaitForAnother(0.1f)
            .OnComplete(operation => { EndRebind(); })
            .OnCancel(operation => { EndRebind(); })
            .Start();
    }

    public void EndRebind()
    {
        int index = 0;
        if (gamePad)
        {
            index = 1;
        }

        rebindOperation.Dispose();
        startObject.SetActive(true);
        PlayerInputReader.inputReader0.enabled = true;
        if (bindingIndex == -1)
        {
            inputText.text = InputControlPath.ToHumanReadableString(actualActionToRebind.action.bindings[index].effectivePath, InputControlPath.HumanReadableStringOptions.OmitDevice);
        }
        else if (string.Equals(actionToRebind.action.bindings[0].effectivePath, "2DVector(mode=1)", System.StringComparison.OrdinalIgnoreCase))
        {
            index = index * 5 + bindingIndex + 1;
            inputText.text = InputControlPath.ToHumanReadableString(actualActionToRebind.action.bindings[index].effectivePath, InputControlPath.HumanReadableStringOptions.OmitDevice);
        }
        else
        {
            Debug.LogError("OH GOD OF FUCK WHAT THE FUCK IS A " + actualActionToRebind.action.bindings[0].effectivePath + " WHAT DO WE DO WITH THIS AAAAAAA");
        }
    }

    public void ResetBinding()
    {
        actualActionToRebind.action.RemoveAllBindingOverrides();
        // A fresh operation gives EndRebind something to dispose even when no rebind was ever
        // started.
        rebindOperation = new InputActionRebindingExtensions.RebindingOperation();
        EndRebind();
    }
}
