// Part of the stand-in for Unity: the Animator with its parameters and the states an animator
// controller asset holds (added by the host through EngineHost.AddAnimatorState), and
// StateMachineBehaviour callbacks on entering and leaving them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) { return stateName == name; }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        internal class State
        {
            public string name;
            public float length = 1;
            public string next;
            public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
        }

        internal readonly List<State> states = new List<State>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        State current;
        float normalized;

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0; }
        // A trigger stays set (GetBool reads it): no transitions consume it here.
        public void SetTrigger(string name) { bools[name] = true; }

        // Without a time, a state that is already playing goes on rather than restarting.
        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        /// <summary>
        /// layer is ignored here: all states share one layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime) && current != null && current.name == stateName) return;
            // A name that is not among the states is entered as a new empty state of length 1;
            // Unity instead logs a warning and keeps playing the current state.
            State next = states.FirstOrDefault(s => s.name == stateName) ?? new State { name = stateName };
            Enter(next, float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime);
        }

        void Enter(State next, float time)
        {
            State old = current;
            if (old != null)
            {
                foreach (StateMachineBehaviour b in old.behaviours) b.OnStateExit(this, Info(old, normalized), 0);
            }
            current = next;
            normalized = time;
            foreach (StateMachineBehaviour b in next.behaviours) b.OnStateEnter(this, Info(next, normalized), 0);
        }

        static AnimatorStateInfo Info(State s, float n)
        {
            return new AnimatorStateInfo { stateName = s.name, normalizedTime = n, length = s.length };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return current == null ? new AnimatorStateInfo { length = 1 } : Info(current, normalized);
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            return states.SelectMany(s => s.behaviours).OfType<T>().Distinct().ToArray();
        }

        internal void AddState(string name, float length, string next, StateMachineBehaviour[] behaviours)
        {
            states.Add(new State { name = name, length = length, next = next, behaviours = behaviours });
        }

        // The default state is entered when the animator starts; time moves the clip on.
        internal override void EngineUpdate()
        {
            if (current == null)
            {
                if (states.Count == 0) return;
                Enter(states[0], 0);
            }
            normalized += Time.deltaTime / Mathf.Max(current.length, 0.0001f);
            // Only the next name stored with the state causes a change, and only once the clip has
            // run to its end; Unity's transition conditions and parameters play no part here.
            if (normalized >= 1 && current.next != null)
            {
                State next = states.FirstOrDefault(s => s.name == current.next);
                if (next != null) Enter(next, 0);
            }
        }
    }
}
