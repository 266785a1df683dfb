// Part of the stand-in for Unity's Input System package and the old Input class.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Tab = 9, Escape = 27, Space = 32, Alpha0 = 48, Alpha1 = 49, LeftShift = 304 }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetButton(string buttonName) { return false; }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl : InputControl
    {
        public bool isPressed { get { return false; } }
        public bool wasPressedThisFrame { get { return false; } }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputControl
    {
        public string path { get; internal set; }
    }

    public class InputDevice
    {
        public List<InputControl> allControls { get; } = new List<InputControl>();
    }

    public class Keyboard : InputDevice
    {
        public static Keyboard current { get; internal set; }
        public ButtonControl anyKey { get; } = new ButtonControl();
        public ButtonControl digit0Key { get; } = new ButtonControl();
        public ButtonControl shiftKey { get; } = new ButtonControl();
    }

    public class Gamepad : InputDevice
    {
        public static Gamepad current { get; internal set; }
    }

    public struct InputBinding
    {
        public string path { get; set; }
        public string groups { get; set; }
        public string overridePath { get; set; }
        public string effectivePath { get { return overridePath ?? path; } }
    }

    public class InputActionMap
    {
        public string name { get; internal set; }
    }

    public class InputAction
    {
        public string name { get; internal set; }
        public InputActionMap actionMap { get; internal set; }
        public List<InputBinding> bindings { get; } = new List<InputBinding>();
        public T ReadValue<T>() where T : struct { return default(T); }
        public void Enable() { }
        public void Disable() { }
    }

    public class InputActionAsset : ScriptableObject
    {
        public void Enable() { }
        public void Disable() { }
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }
        public void Set(InputActionAsset asset, string mapName, string actionName) { }
    }

    public static class InputControlPath
    {
        public enum HumanReadableStringOptions { None = 0, OmitDevice = 2 }
        public static string ToHumanReadableString(string path, HumanReadableStringOptions options = HumanReadableStringOptions.None) { return path; }
    }

    public static class InputActionRebindingExtensions
    {
        public class RebindingOperation : IDisposable
        {
            public RebindingOperation WithCancelingThrough(string path) { return this; }
            public RebindingOperation WithControlsExcluding(string path) { return this; }
            public RebindingOperation WithTargetBinding(int bindingIndex) { return this; }
            public RebindingOperation OnMatchWaitForAnother(float seconds) { return this; }
            public RebindingOperation OnComplete(Action<RebindingOperation> callback) { return this; }
            public RebindingOperation OnCancel(Action<RebindingOperation> callback) { return this; }
            public RebindingOperation Start() { return this; }
            public void Dispose() { }
        }

        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1) { return new RebindingOperation(); }
        public static void RemoveAllBindingOverrides(this InputAction action) { }
    }
}
