// Part of the stand-in for Unity: Time, Debug, Application, Screen, LayerMask, the script
// attributes, and SceneManager with Scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame advances by exactly 0.02 s here, unlike Unity, where deltaTime follows the
        /// real time each frame took.
        /// </summary>
        const float FrameLength = 0.02f;
        static bool inFixedStep;
        static float scaledDelta;

        public static float time { get; private set; }
        public static float fixedTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Fixed at 0.02 here, while Unity lets fixedDeltaTime be set.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }

        internal static void Reset()
        {
            time = fixedTime = realtimeSinceStartup = unscaledDeltaTime = scaledDelta = 0;
            timeScale = 1;
            frameCount = 0;
        }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = FrameLength;
            scaledDelta = FrameLength * timeScale;
            realtimeSinceStartup += FrameLength;
            time += scaledDelta;
        }

        internal static void BeginFixedStep() { fixedTime += fixedDeltaTime; inFixedStep = true; }
        internal static void EndFixedStep() { inFixedStep = false; }
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        static void Send(string message, string stack, LogType type) { Application.RaiseLog(message, stack, type); }
        /// <summary>
        /// Messages carry an empty stack trace and reach only logMessageReceived handlers, unlike
        /// Unity, which records a stack trace and also writes each message to its log.
        /// </summary>
        public static void Log(object message) { Send(message == null ? "Null" : message.ToString(), "", LogType.Log); }
        public static void LogWarning(object message) { Send(message == null ? "Null" : message.ToString(), "", LogType.Warning); }
        public static void LogError(object message) { Send(message == null ? "Null" : message.ToString(), "", LogType.Error); }
        public static void LogException(Exception e)
        {
            Console.Error.WriteLine(e);
            Send(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
        }
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static string dataPath = System.IO.Path.GetTempPath();
        internal static bool quitCalled;
        internal static readonly List<string> openedUrls = new List<string>();

        public static string persistentDataPath { get { return dataPath; } }
        /// <summary>
        /// Always false here, as in a built player; Unity gives true when running in the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static void Quit() { quitCalled = true; }
        public static void OpenURL(string url) { openedUrls.Add(url); }

        internal static void RaiseLog(string message, string stack, LogType type)
        {
            if (logMessageReceived != null) logMessageReceived(message, stack, type);
        }

        internal static void Reset()
        {
            logMessageReceived = null;
            quitCalled = false;
            openedUrls.Clear();
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        static readonly int[,] sizes = { { 1280, 720 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 }, { 2560, 1440 } };
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        public static Resolution[] resolutions
        {
            // A fixed list of five sizes here, not the display's supported modes as in Unity.
            get { return Enumerable.Range(0, sizes.GetLength(0)).Select(i => new Resolution { width = sizes[i, 0], height = sizes[i, 1] }).ToArray(); }
        }

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }

        internal static void Reset() { SetResolution(1920, 1080, true); }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        int mask;

        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int m) { return new LayerMask { mask = m }; }

        // Each new layer name gets the next free user layer (8, 9, ...), the same one every time.
        public static int NameToLayer(string layerName)
        {
            // Unknown names get a new user layer here, whereas Unity's NameToLayer gives -1 for a
            // layer not defined in the project.
            int i = Array.IndexOf(builtIn, layerName);
            if (i >= 0 && layerName != "") return i;
            if (!layers.TryGetValue(layerName, out int layer))
            {
                layer = 8 + layers.Count;
                layers[layerName] = layer;
            }
            return layer;
        }

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames) m |= 1 << NameToLayer(n);
            return m;
        }

        internal static void Reset() { layers.Clear(); }
    }

    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists here; Unity also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data == null ? null : data.name; } }
        public int buildIndex { get { return data == null ? -1 : data.buildIndex; } }
        public bool isLoaded { get { return data != null && (Engine.loadedScenes.Contains(data) || data == Engine.DontDestroyScene); } }
    }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }

        // Loads at the end of the frame: every object not kept by DontDestroyOnLoad goes.
        public static void LoadScene(string sceneName) { Engine.RequestLoad(Engine.SceneIndex(sceneName)); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { sceneIndex = Engine.SceneIndex(sceneName) };
            if (op.sceneIndex >= 0) Engine.pendingAsync = op;
            return op;
        }

        internal static void RaiseLoaded(Scene old, Scene loaded)
        {
            if (sceneLoaded != null) sceneLoaded(loaded, LoadSceneMode.Single);
            if (activeSceneChanged != null) activeSceneChanged(old, loaded);
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            activeSceneChanged = null;
        }
    }
}
