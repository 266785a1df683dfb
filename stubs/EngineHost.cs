// Part of the stand-in for Unity: the host API. It plays the editor's and the player's part
// (build settings, the player loop, input, animator controller assets, the sound device) for the
// example program and the tests; nothing in src/ calls it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        // What the sound device would have played: the source (null for PlayClipAtPoint) and the clip.
        public static readonly List<KeyValuePair<AudioSource, AudioClip>> PlayedSounds = new List<KeyValuePair<AudioSource, AudioClip>>();

        public static IReadOnlyList<string> OpenedUrls { get { return Application.openedUrls; } }
        public static bool QuitCalled { get { return Application.quitCalled; } }
        public static string PersistentDataPath { get { return Application.dataPath; } set { Application.dataPath = value; } }

        // Unloads everything (persistent objects too) and clears scenes, time, input, layers and sounds.
        public static void Reset()
        {
            Engine.Reset();
            SceneManagement.SceneManager.Reset();
            Application.Reset();
            Screen.Reset();
            LayerMask.Reset();
            Resources.Reset();
            InputSystem.InputHost.Reset();
            PlayedSounds.Clear();
        }

        // The build settings: scenes in the order added, each built by running build.
        public static void AddScene(string name, Action build)
        {
            Engine.buildSettings.Add(new KeyValuePair<string, Action>(name, build));
        }

        // What an animator controller asset holds: a state with its clip length, the state it goes
        // to when the clip ends (null: it loops) and its behaviours. The first state is the default.
        public static void AddAnimatorState(Animator animator, string name, float length, string next, params StateMachineBehaviour[] behaviours)
        {
            animator.AddState(name, length, next, behaviours);
        }

        // Input: hold and release keys and gamepad buttons by control path ("<Keyboard>/space",
        // "<Gamepad>/buttonSouth"), set a gamepad stick ("<Gamepad>/leftStick"). Using the gamepad
        // plugs it in. What is held becomes the input state at the start of the next Frame.
        public static void Hold(string controlPath) { InputSystem.InputHost.Set(controlPath, 1); }
        public static void Release(string controlPath) { InputSystem.InputHost.Set(controlPath, 0); }
        public static void SetStick(string stickPath, Vector2 value) { InputSystem.InputHost.SetStick(stickPath, value); }

        public static void Frame() { Engine.Frame(); }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Engine.Frame();
        }
    }
}
