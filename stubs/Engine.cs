// Part of the stand-in for Unity: the engine's inside. Scenes and their objects, the player loop
// (fixed steps, Update, coroutines, end of frame), messages found by name, deferred destroys and
// scene loads. EngineHost.cs is its face to a host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal class SceneData
    {
        public string name;
        public int buildIndex = -1;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    internal static class Engine
    {
        internal static readonly List<KeyValuePair<string, Action>> buildSettings = new List<KeyValuePair<string, Action>>();
        internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
        internal static SceneData activeScene;
        internal static SceneData DontDestroyScene;
        static SceneData buildingScene;
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();
        static int pendingLoad = -1;
        internal static AsyncOperation pendingAsync;
        enum Phase { Fixed, Update, EndOfFrame }

        internal static SceneData SceneForNewObjects { get { return buildingScene ?? activeScene; } }

        internal static void Reset()
        {
            foreach (GameObject g in AllRoots().ToList()) DestroyNow(g);
            loadedScenes.Clear();
            buildSettings.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            started.Clear();
            pendingLoad = -1;
            pendingAsync = null;
            buildingScene = null;
            DontDestroyScene = new SceneData { name = "DontDestroyOnLoad" };
            activeScene = new SceneData { name = "Untitled" };
            loadedScenes.Add(activeScene);
            Time.Reset();
            Physics2D.Reset();
        }

        static IEnumerable<GameObject> AllRoots()
        {
            IEnumerable<SceneData> scenes = DontDestroyScene == null ? loadedScenes : loadedScenes.Concat(new[] { DontDestroyScene });
            return scenes.SelectMany(s => s.roots.ToArray());
        }

        // Every object in the loaded scenes, inactive ones too.
        internal static IEnumerable<GameObject> LiveObjects()
        {
            return AllRoots().SelectMany(r => r.Descendants(true)).Where(g => !g.destroyed);
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            return LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => type.IsInstanceOfType(c) && Object.Alive(c) && (!(c is Behaviour b) || b.enabled)).Cast<Object>();
        }

        // ---- messages ----
        static MethodInfo FindMessage(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (messageCache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsAbstract);
                if (found != null) break;
            }
            messageCache[key] = found;
            return found;
        }

        internal static void SendMessage(Component c, string name, params object[] args)
        {
            if (!Object.Alive(c)) return;
            MethodInfo m = FindMessage(c.GetType(), name);
            if (m == null) return;
            try
            {
                object[] callArgs = m.GetParameters().Length == 0 ? null : args;
                object result = m.Invoke(c, callArgs);
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // ---- lifecycle ----
        internal static void Activate(Component c)
        {
            if (buildingScene != null) return;
            if (!c.awoken)
            {
                c.awoken = true;
                SendMessage(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && c.go.activeInHierarchy) SendMessage(c, "OnEnable");
        }

        static void ActivateTree(GameObject root)
        {
            foreach (GameObject g in root.Descendants(false).ToList())
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (g.activeInHierarchy) Activate(c);
                }
            }
        }

        internal static void Disable(Behaviour b)
        {
            SendMessage(b, "OnDisable");
        }

        internal static void HierarchyActiveChanged(GameObject g, bool nowActive)
        {
            if (buildingScene != null) return;
            if (nowActive)
            {
                ActivateTree(g);
                return;
            }
            foreach (GameObject d in ActiveSelfTree(g).ToList())
            {
                foreach (Component c in d.components.ToArray())
                {
                    if (c is Behaviour b && b.enabled && c.awoken) Disable(b);
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
        }

        static IEnumerable<GameObject> ActiveSelfTree(GameObject g)
        {
            yield return g;
            foreach (Transform child in g.transform.children.ToArray())
            {
                if (!child.gameObject.activeSelf) continue;
                foreach (GameObject d in ActiveSelfTree(child.gameObject)) yield return d;
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj.destroyQueued) return;
            if (delay <= 0) obj.destroyQueued = true;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject g)
            {
                bool wasActive = g.activeInHierarchy;
                foreach (GameObject d in g.Descendants(true).ToList())
                {
                    bool active = wasActive && ActiveSelfTree(g).Contains(d);
                    foreach (Component c in d.components.ToArray()) DestroyComponent(c, active);
                    d.destroyed = true;
                }
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                g.MoveToScene(null);
            }
            else if (obj is Component c)
            {
                // A Transform is kept here without any message; Unity also refuses to destroy it,
                // but logs an error.
                if (c is Transform) return;
                DestroyComponent(c, c.go.activeInHierarchy);
                c.go.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.awoken)
            {
                if (active && c is Behaviour b && b.enabled) Disable(b);
                SendMessage(c, "OnDestroy");
            }
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            c.destroyed = true;
            started.Remove(c);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            owner.coroutines.Add(co);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        static void Resume(Coroutine co)
        {
            while (true)
            {
                if (co.stopped || !Object.Alive(co.owner))
                {
                    co.done = true;
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = y;
                co.waitFrame = Time.frameCount;
                if (y is WaitForSeconds ws) co.waitTime = Time.time + ws.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            object w = co.wait;
            if (w is WaitForFixedUpdate) return phase == Phase.Fixed;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (phase != Phase.Update) return false;
            if (w is WaitForSeconds) return Time.time >= co.waitTime;
            if (w is Coroutine other) return other.done;
            // Any other yield resumes on the next frame here, an AsyncOperation too; Unity waits
            // on an AsyncOperation until its load is done.
            return Time.frameCount > co.waitFrame;
        }

        static void StepCoroutines(Phase phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.stopped || !Object.Alive(co.owner))
                {
                    co.done = true;
                    continue;
                }
                if (Ready(co, phase)) Resume(co);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Coroutine co in coroutines.Where(c => c.done).ToArray()) co.owner.coroutines.Remove(co);
        }

        // ---- the loop ----
        static List<Component> Updatable()
        {
            return AllRoots().SelectMany(r => r.Descendants(false)).SelectMany(g => g.components).ToList();
        }

        static bool CanUpdate(Component c)
        {
            return Object.Alive(c) && c.awoken && c.go.activeInHierarchy && c.IsEnabledForUpdates;
        }

        static void RunStarts()
        {
            foreach (Component c in Updatable())
            {
                if (c is MonoBehaviour && CanUpdate(c) && started.Add(c)) SendMessage(c, "Start");
            }
        }

        static void Broadcast(string message)
        {
            foreach (Component c in Updatable())
            {
                if (c is MonoBehaviour && CanUpdate(c) && started.Contains(c)) SendMessage(c, message);
            }
        }

        internal static void Frame()
        {
            Time.BeginFrame();
            InputSystem.InputHost.BeginFrame();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.BeginFixedStep();
                RunStarts();
                Broadcast("FixedUpdate");
                foreach (Component c in Updatable()) if (CanUpdate(c)) c.EngineFixedUpdate();
                Physics2D.Step();
                StepCoroutines(Phase.Fixed);
                Time.EndFixedStep();
            }
            RunStarts();
            Broadcast("Update");
            StepCoroutines(Phase.Update);
            foreach (Component c in Updatable()) if (CanUpdate(c)) c.EngineUpdate();
            Broadcast("LateUpdate");
            // OnGUI is sent once a frame here, with no GUI event; Unity calls it once per GUI
            // event, often more than once a frame.
            Broadcast("OnGUI");
            StepCoroutines(Phase.EndOfFrame);
            FlushDestroys();
            if (pendingAsync != null) pendingAsync.Advance();
            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                LoadNow(index);
            }
        }

        static void FlushDestroys()
        {
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.Value > Time.time) continue;
                destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
        }

        // ---- scenes ----
        internal static int SceneIndex(string name)
        {
            int i = buildSettings.FindIndex(s => string.Equals(s.Key, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }

        internal static void RequestLoad(int index) { if (index >= 0) pendingLoad = index; }

        internal static void LoadNow(int index)
        {
            // The old scenes count as unloaded (scene.isLoaded false) while their objects go.
            SceneData old = activeScene;
            SceneData[] unloading = loadedScenes.ToArray();
            loadedScenes.Clear();
            foreach (SceneData s in unloading)
            {
                foreach (GameObject g in s.roots.ToArray()) DestroyNow(g);
            }
            SceneData scene = new SceneData { name = buildSettings[index].Key, buildIndex = index };
            loadedScenes.Add(scene);
            activeScene = scene;
            buildingScene = scene;
            try
            {
                buildSettings[index].Value();
            }
            finally
            {
                buildingScene = null;
            }
            foreach (GameObject root in scene.roots.ToArray()) ActivateTree(root);
            // Objects destroyed in Awake (a second singleton) are gone before anything starts.
            FlushDestroys();
            SceneManager.RaiseLoaded(new Scene(old), new Scene(scene));
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float waitTime;
        internal bool stopped;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        float until = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        // The real-time clock starts at the first ask, as the coroutine begins to wait.
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until - 1e-5f) return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    /// <summary>
    /// Unlike Unity's, it has no isDone or completed event; only progress reaching 1 shows that the
    /// load has finished.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        // Progress rises to 0.9 over 30 frames, as a real load takes a moment; then, once
        // activation is allowed, the scene replaces the old one at once.
        internal void Advance()
        {
            if (progress < 0.9f || !allowSceneActivation)
            {
                progress = Mathf.Min(0.9f, progress + 0.03f);
                return;
            }
            Engine.pendingAsync = null;
            progress = 1;
            Engine.LoadNow(sceneIndex);
        }
    }
}
