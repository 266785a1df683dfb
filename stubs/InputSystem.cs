// Part of the stand-in for Unity: the Input System package (keyboard and gamepad, actions, maps and
// the asset, bindings and overrides, the 2DVector composite, interactive rebinding) and the old
// Input class, which reads the same keyboard. The host holds controls through EngineHost; what it
// holds becomes the current state at the start of the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine
{
    /// <summary>
    /// Only three of Unity's key codes are defined, each with the same number Unity gives it.
    /// </summary>
    public enum KeyCode { Tab = 9, Alpha1 = 49, LeftShift = 304 }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return Key(key).isPressed; }
        public static bool GetKeyDown(KeyCode key) { return Key(key).wasPressedThisFrame; }

        // Only the button the scripts use, as Unity's default input settings define it.
        public static bool GetButton(string buttonName)
        {
            if (buttonName != "Fire3") throw new ArgumentException("Input Button " + buttonName + " is not setup.");
            // Unity's default Fire3 also responds to the middle mouse button and a joystick
            // button; here only left shift is read.
            return Key(KeyCode.LeftShift).isPressed;
        }

        // KeyCode.Alpha1 is the key "1", KeyCode.LeftShift the key "leftShift".
        static ButtonControl Key(KeyCode key)
        {
            string name = key.ToString();
            return (ButtonControl)Keyboard.current.Find(name.StartsWith("Alpha") ? name.Substring(5) : name);
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl : InputControl
    {
        const float PressPoint = 0.5f;
        internal float hostValue, value, lastValue;
        internal Func<float> synthetic; // anyKey and shift are made from other keys

        internal ButtonControl(InputDevice device, string localPath) : base(device, localPath) { }
        public bool isPressed { get { return value >= PressPoint; } }
        public bool wasPressedThisFrame { get { return isPressed && lastValue < PressPoint; } }

        internal void Commit()
        {
            lastValue = value;
            value = synthetic != null ? synthetic() : hostValue;
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputControl
    {
        internal readonly InputDevice device;
        internal readonly string localPath; // "leftStick/up"
        internal InputControl(InputDevice device, string localPath) { this.device = device; this.localPath = localPath; }
        internal string bindingPath { get { return "<" + device.GetType().Name + ">/" + localPath; } }
    }

    public class InputDevice
    {
        readonly Dictionary<string, InputControl> byPath = new Dictionary<string, InputControl>(StringComparer.OrdinalIgnoreCase);
        public List<InputControl> allControls { get; } = new List<InputControl>();

        internal T Add<T>(T control) where T : InputControl
        {
            allControls.Add(control);
            byPath[control.localPath] = control;
            return control;
        }

        internal ButtonControl Button(string localPath) { return Add(new ButtonControl(this, localPath)); }
        internal InputControl Find(string localPath) { byPath.TryGetValue(localPath, out InputControl c); return c; }
        internal void Commit() { foreach (ButtonControl b in allControls.OfType<ButtonControl>()) b.Commit(); }
    }

    public class Keyboard : InputDevice
    {
        /// <summary>
        /// This is never null, since a keyboard exists from the start and after each reset; in
        /// Unity it is null while no keyboard is connected.
        /// </summary>
        public static Keyboard current { get; internal set; } = new Keyboard();
        public ButtonControl anyKey { get; }
        public ButtonControl shiftKey { get; }
        public ButtonControl digit0Key { get; }

        internal Keyboard()
        {
            // Only the keys named here, the letters and the digits exist. Function, keypad and
            // other keys that Unity's keyboard has cannot be found or held.
            string named = "space enter tab backquote quote semicolon comma period slash backslash leftBracket rightBracket minus equals "
                + "leftShift rightShift leftAlt rightAlt leftCtrl rightCtrl escape backspace leftArrow rightArrow upArrow downArrow";
            foreach (string key in named.Split(' ').Concat("abcdefghijklmnopqrstuvwxyz0123456789".Select(c => c.ToString()))) Button(key);
            ButtonControl[] keys = allControls.Cast<ButtonControl>().ToArray();
            ButtonControl left = (ButtonControl)Find("leftShift"), right = (ButtonControl)Find("rightShift");
            anyKey = Button("anyKey");
            anyKey.synthetic = () => keys.Any(k => k.hostValue >= 0.5f) ? 1 : 0;
            shiftKey = Button("shift");
            shiftKey.synthetic = () => Math.Max(left.hostValue, right.hostValue);
            digit0Key = (ButtonControl)Find("0");
        }
    }

    public class Gamepad : InputDevice
    {
        public static Gamepad current { get; internal set; }

        internal Gamepad()
        {
            foreach (string b in "buttonSouth buttonEast buttonWest buttonNorth leftShoulder rightShoulder leftTrigger rightTrigger start select leftStickPress rightStickPress".Split(' ')) Button(b);
            // Sticks and the dpad are plain controls with no value of their own, so only their up,
            // down, left and right parts can be read, and a binding to the stick itself reads 0.
            // In Unity they read as a Vector2 and also have x and y parts.
            foreach (string stick in new[] { "dpad", "leftStick", "rightStick" })
            {
                Add(new InputControl(this, stick));
                foreach (string dir in new[] { "up", "down", "left", "right" }) Button(stick + "/" + dir);
            }
        }
    }

    // The host's side: devices, the frame's update and running rebinds.
    internal static class InputHost
    {
        internal static readonly List<InputActionRebindingExtensions.RebindingOperation> rebinds = new List<InputActionRebindingExtensions.RebindingOperation>();

        internal static void Reset()
        {
            Keyboard.current = new Keyboard();
            Gamepad.current = null;
            rebinds.Clear();
        }

        // Start of a frame: what the host holds becomes the state, then running rebinds look at it.
        internal static void BeginFrame()
        {
            foreach (InputDevice d in Devices()) d.Commit();
            foreach (var op in rebinds.ToArray()) op.Poll();
        }

        static IEnumerable<InputDevice> Devices()
        {
            yield return Keyboard.current;
            if (Gamepad.current != null) yield return Gamepad.current;
        }

        internal static IEnumerable<InputControl> Controls() { return Devices().SelectMany(d => d.allControls); }

        // A path names the control itself or one of its parents ("<Gamepad>" covers the whole pad).
        internal static bool Matches(string path, InputControl c)
        {
            string own = c.bindingPath;
            return own.Equals(path, StringComparison.OrdinalIgnoreCase) || own.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase);
        }

        internal static float Read(string path)
        {
            ButtonControl b = Controls().FirstOrDefault(c => c.bindingPath.Equals(path, StringComparison.OrdinalIgnoreCase)) as ButtonControl;
            return b == null ? 0 : b.value;
        }

        // Using a gamepad path plugs a gamepad in.
        static InputControl HostControl(string path)
        {
            if (path.StartsWith("<Gamepad>", StringComparison.OrdinalIgnoreCase) && Gamepad.current == null) Gamepad.current = new Gamepad();
            InputControl found = Controls().FirstOrDefault(c => c.bindingPath.Equals(path, StringComparison.OrdinalIgnoreCase));
            if (found == null) throw new ArgumentException("No control at " + path);
            return found;
        }

        internal static void Set(string path, float value)
        {
            ButtonControl b = HostControl(path) as ButtonControl;
            if (b == null || b.synthetic != null) throw new ArgumentException(path + " is not a button");
            b.hostValue = value;
        }

        internal static void SetStick(string path, Vector2 v)
        {
            InputControl stick = HostControl(path);
            Func<string, ButtonControl> part = dir => (ButtonControl)stick.device.Find(stick.localPath + "/" + dir);
            part("up").hostValue = Math.Max(0, v.y);
            part("down").hostValue = Math.Max(0, -v.y);
            part("left").hostValue = Math.Max(0, -v.x);
            part("right").hostValue = Math.Max(0, v.x);
        }
    }

    public struct InputBinding
    {
        public string name { get; set; }
        public string path { get; set; }
        public string groups { get; set; }
        public string action { get; set; }
        public string overridePath { get; set; }
        public bool isComposite { get; set; }
        public bool isPartOfComposite { get; set; }
        public string effectivePath { get { return overridePath ?? path; } }
        public override string ToString() { return (string.IsNullOrEmpty(action) ? "" : action + ":") + effectivePath + "[" + groups + "]"; }
    }

    public class InputAction
    {
        internal readonly List<InputBinding> list = new List<InputBinding>();
        internal InputAction(InputActionMap map, string name) { actionMap = map; this.name = name; }
        public string name { get; }
        public InputActionMap actionMap { get; }
        internal bool enabled;
        public IReadOnlyList<InputBinding> bindings { get { return list; } }
        public void Enable() { enabled = true; }
        public void Disable() { enabled = false; }

        // The binding (or composite) actuated the most gives the value; a disabled action reads default.
        public T ReadValue<T>() where T : struct
        {
            object best = null;
            float most = 0;
            for (int i = 0; enabled && i < list.Count; i++)
            {
                if (list[i].isPartOfComposite) continue;
                object value;
                float size;
                if (list[i].isComposite)
                {
                    Vector2 v = ReadComposite(i);
                    value = v;
                    size = v.magnitude;
                }
                else
                {
                    float f = InputHost.Read(list[i].effectivePath);
                    value = f;
                    size = Math.Abs(f);
                }
                if (size > most)
                {
                    best = value;
                    most = size;
                }
            }
            if (best == null) return default(T);
            if (!(best is T)) throw new InvalidOperationException("Cannot read value of type " + typeof(T).Name + " from action " + name);
            return (T)best;
        }

        // 2DVector: mode=1 reads its parts as buttons, mode=2 as they are, the default (0) as
        // buttons with the vector normalized.
        Vector2 ReadComposite(int header)
        {
            string composite = list[header].effectivePath;
            bool analog = composite.Contains("mode=2"), normalize = !analog && !composite.Contains("mode=1");
            var parts = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
            for (int i = header + 1; i < list.Count && list[i].isPartOfComposite; i++)
            {
                float f = InputHost.Read(list[i].effectivePath);
                if (!analog) f = f >= 0.5f ? 1 : 0;
                parts[list[i].name] = Math.Max(f, parts.TryGetValue(list[i].name, out float had) ? had : 0);
            }
            Func<string, float> part = n => parts.TryGetValue(n, out float f) ? f : 0;
            Vector2 v = new Vector2(part("right") - part("left"), part("up") - part("down"));
            return normalize ? v.normalized : v;
        }

        internal void SetOverride(int index, string path)
        {
            InputBinding b = list[index];
            b.overridePath = path;
            list[index] = b;
        }
    }

    public class InputActionMap
    {
        internal readonly List<InputAction> actions = new List<InputAction>();
        internal InputActionMap(string name) { this.name = name; }
        public string name { get; }
        public void Enable() { foreach (InputAction a in actions) a.Enable(); }
        public void Disable() { foreach (InputAction a in actions) a.Disable(); }

        /// <summary>
        /// This matches action names only, ignoring case; Unity's also finds an action by its id.
        /// </summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction found = actions.FirstOrDefault(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));
            if (found == null && throwIfNotFound) throw new ArgumentException("No action '" + actionNameOrId + "' in map '" + name + "'");
            return found;
        }
    }

    public class InputActionAsset : ScriptableObject
    {
        internal readonly List<InputActionMap> maps = new List<InputActionMap>();
        public void Enable() { foreach (InputActionMap m in maps) m.Enable(); }
        public void Disable() { foreach (InputActionMap m in maps) m.Disable(); }

        /// <summary>
        /// This matches map names only, ignoring case; Unity's also finds a map by its id.
        /// </summary>
        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            InputActionMap found = maps.FirstOrDefault(m => string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (found == null && throwIfNotFound) throw new ArgumentException("No action map '" + nameOrId + "' in asset '" + name + "'");
            return found;
        }
    }

    public static class InputActionSetupExtensions
    {
        public struct CompositeSyntax
        {
            readonly InputAction action;
            internal CompositeSyntax(InputAction action) { this.action = action; }

            public CompositeSyntax With(string name, string binding, string groups = null)
            {
                action.list.Add(new InputBinding { name = name, path = binding, groups = groups, action = action.name, isPartOfComposite = true });
                return this;
            }
        }

        /// <summary>
        /// A second map with the same name is added without complaint; Unity's refuses it with an
        /// exception.
        /// </summary>
        public static InputActionMap AddActionMap(this InputActionAsset asset, string name)
        {
            InputActionMap map = new InputActionMap(name);
            asset.maps.Add(map);
            return map;
        }

        /// <summary>
        /// The action is added even when the map already has one of that name or is enabled;
        /// Unity's throws in both cases.
        /// </summary>
        public static InputAction AddAction(this InputActionMap map, string name)
        {
            InputAction action = new InputAction(map, name);
            map.actions.Add(action);
            return action;
        }

        /// <summary>
        /// This returns nothing, where Unity's returns a syntax object for further setup of the new
        /// binding.
        /// </summary>
        public static void AddBinding(this InputAction action, string path, string groups = null)
        {
            action.list.Add(new InputBinding { path = path, groups = groups, action = action.name });
        }

        public static CompositeSyntax AddCompositeBinding(this InputAction action, string composite)
        {
            action.list.Add(new InputBinding { name = composite.Split('(')[0], path = composite, action = action.name, isComposite = true });
            return new CompositeSyntax(action);
        }
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }

        public static InputActionReference Create(InputAction action)
        {
            InputActionReference reference = CreateInstance<InputActionReference>();
            reference.action = action;
            return reference;
        }

        public void Set(InputActionAsset asset, string mapName, string actionName)
        {
            if (asset == null) throw new ArgumentNullException(nameof(asset));
            action = asset.FindActionMap(mapName, true).FindAction(actionName, true);
        }
    }

    public static class InputControlPath
    {
        public enum HumanReadableStringOptions { None = 0, OmitDevice = 2 }

        // "<Gamepad>/leftStick/up" reads "Left Stick/Up [Gamepad]", or "Left Stick/Up" with OmitDevice.
        public static string ToHumanReadableString(string path, HumanReadableStringOptions options = HumanReadableStringOptions.None)
        {
            int end = path.IndexOf('>');
            if (!path.StartsWith("<") || end < 0) return path;
            string control = string.Join("/", path.Substring(end + 1).Split('/', StringSplitOptions.RemoveEmptyEntries)
                .Select(n => char.ToUpperInvariant(n[0]) + Regex.Replace(n.Substring(1), "(?=[A-Z])", " ")));
            return (options & HumanReadableStringOptions.OmitDevice) != 0 ? control : control + " [" + path.Substring(1, end - 1) + "]";
        }
    }

    public static class InputActionRebindingExtensions
    {
        public class RebindingOperation : IDisposable
        {
            internal InputAction action;
            int target = -1;
            string cancelPath;
            readonly List<string> excluded = new List<string>();
            float wait;
            Action<RebindingOperation> complete, cancel;
            ButtonControl candidate;
            float matchedAt;

            public RebindingOperation WithCancelingThrough(string path) { cancelPath = path; return this; }
            public RebindingOperation WithControlsExcluding(string path) { excluded.Add(path); return this; }
            public RebindingOperation WithTargetBinding(int bindingIndex) { target = bindingIndex; return this; }
            public RebindingOperation OnMatchWaitForAnother(float seconds) { wait = seconds; return this; }
            public RebindingOperation OnComplete(Action<RebindingOperation> callback) { complete = callback; return this; }
            public RebindingOperation OnCancel(Action<RebindingOperation> callback) { cancel = callback; return this; }

            public RebindingOperation Start()
            {
                if (action.enabled) throw new InvalidOperationException("Cannot rebind action '" + action.name + "' while it is enabled");
                if (!InputHost.rebinds.Contains(this)) InputHost.rebinds.Add(this);
                return this;
            }

            public void Dispose() { InputHost.rebinds.Remove(this); }

            // Each frame: the cancel control cancels; a control newly pressed on an allowed device
            // becomes the override once no other has come for the wait (in real time).
            internal void Poll()
            {
                foreach (ButtonControl c in InputHost.Controls().OfType<ButtonControl>().Where(b => b.wasPressedThisFrame && b.synthetic == null))
                {
                    if (cancelPath != null && InputHost.Matches(cancelPath, c))
                    {
                        Finish(cancel);
                        return;
                    }
                    if (excluded.Any(p => InputHost.Matches(p, c))) continue;
                    candidate = c;
                    matchedAt = Time.realtimeSinceStartup;
                }
                if (candidate == null || Time.realtimeSinceStartup - matchedAt < wait - 1e-4f) return;
                action.SetOverride(target, candidate.bindingPath);
                Finish(complete);
            }

            void Finish(Action<RebindingOperation> callback)
            {
                InputHost.rebinds.Remove(this);
                if (callback != null) callback(this);
            }
        }

        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1)
        {
            return new RebindingOperation { action = action }.WithTargetBinding(bindingIndex);
        }

        public static void RemoveAllBindingOverrides(this InputAction action)
        {
            for (int i = 0; i < action.list.Count; i++) action.SetOverride(i, null);
        }
    }
}
