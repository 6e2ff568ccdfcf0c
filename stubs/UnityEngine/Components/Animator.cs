// Stand-in for UnityEngine.Animator: parameters and a current state; a host-built AnimatorController gives the clips.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps parameters and the current state. With a controller, each Update takes the first transition whose
    /// conditions hold, advances the state time (scaled), fires the state's events and moves to `next` at its end.
    /// Without one it only stores parameters. Bools, ints and floats share one number store.
    /// </summary>
    public class Animator : Behaviour
    {
        const float Eps = 1e-4f;
        [SerializeField] private AnimatorController mController;
        private Dictionary<string, float> values = new Dictionary<string, float>();
        private HashSet<string> triggers = new HashSet<string>();
        private string state;           // null until the default state is entered
        private float time;
        private int nextEvent, entries;

        public AnimatorController runtimeAnimatorController { get => mController; set => mController = value; }

        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        public void SetBool(string name, bool value) => values[name] = value ? 1f : 0f;
        public bool GetBool(string name) => GetFloat(name) != 0f;
        public void SetInteger(string name, int value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out float v) ? v : 0f;

        /// <summary>Jumps to a state; playing the current state again does not restart it.</summary>
        public void Play(string stateName, int layer = -1)
        {
            if (stateName != CurrentState) Enter(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo(CurrentState);

        private string CurrentState => state ?? mController?.defaultState;

        private void Enter(string name)
        {
            state = name;
            time = 0f;
            nextEvent = 0;
            entries++;
        }

        private void Update()
        {
            if (mController == null) return;
            if (state == null) Enter(mController.defaultState);
            if (!Transit()) time += Time.deltaTime;
            RunEvents();
        }

        // Takes the first transition (in order) that applies; its triggers are consumed.
        private bool Transit()
        {
            foreach (var t in mController.transitions)
            {
                if (t.from != null && t.from != state) continue;
                if (t.to == state && !t.HasTrigger) continue;
                if (!t.Holds(this)) continue;
                foreach (var c in t.conditions)
                {
                    if (c.op == null) triggers.Remove(c.name);
                }
                Enter(t.to);
                return true;
            }
            return false;
        }

        // Fires events whose time has come, then goes to `next` at the state's end (guarded against 0-length loops).
        private void RunEvents()
        {
            for (int guard = 0; guard < 16; guard++)
            {
                var s = mController.Find(state);
                if (s == null) return;
                int n = entries;
                while (nextEvent < s.events.Count && time + Eps >= s.events[nextEvent].time)
                {
                    var e = s.events[nextEvent++];
                    if (e.message != null) gameObject.SendMessage(e.message);
                    else e.action(gameObject);
                    if (n != entries || !enabled || !gameObject.activeInHierarchy) return;
                }
                if (s.next == null || time + Eps < s.length) return;
                Enter(s.next);
            }
        }

        internal bool Holds(AnimatorCondition c) =>
            c.op == null ? triggers.Contains(c.name) : AnimatorCondition.Compare(GetFloat(c.name), c.op, c.value);
    }

    /// <summary>What GetCurrentAnimatorStateInfo returns.</summary>
    public struct AnimatorStateInfo
    {
        private readonly string name;

        public AnimatorStateInfo(string name)
        {
            this.name = name;
        }

        public bool IsName(string n) => n != null && (n == name || n == "Base Layer." + name);
    }

    /// <summary>
    /// Stand-in for RuntimeAnimatorController, built by the host (a plain class, shared by copies): states with a
    /// length, timed events and a next state, and transitions checked in order (from null = any state).
    /// </summary>
    public class AnimatorController
    {
        public readonly string defaultState;
        public readonly List<AnimatorTransition> transitions = new List<AnimatorTransition>();
        private readonly Dictionary<string, AnimatorState> states = new Dictionary<string, AnimatorState>();

        public AnimatorController(string defaultState)
        {
            this.defaultState = defaultState;
        }

        /// <summary>A state lasting `length` seconds of scaled time; null next = stay, its own name = loop.</summary>
        public AnimatorState State(string name, float length, string next = null)
        {
            var s = new AnimatorState(name, length, next);
            states[name] = s;
            return s;
        }

        public AnimatorState Find(string name) => name != null && states.TryGetValue(name, out var s) ? s : null;

        public AnimatorTransition Trigger(string name, string to, string from = null) => Add(to, from).Trigger(name);
        public AnimatorTransition Bool(string name, bool value, string to, string from = null) => Add(to, from).Bool(name, value);
        public AnimatorTransition Int(string name, int value, string to, string from = null) => Add(to, from).Int(name, value);
        public AnimatorTransition Float(string name, string op, float value, string to, string from = null) =>
            Add(to, from).Float(name, op, value);

        private AnimatorTransition Add(string to, string from)
        {
            var t = new AnimatorTransition(to, from);
            transitions.Add(t);
            return t;
        }
    }

    /// <summary>A state of an AnimatorController with its timed events (kept sorted by time).</summary>
    public class AnimatorState
    {
        public readonly string name;
        public readonly float length;
        public readonly string next;
        internal readonly List<AnimatorEvent> events = new List<AnimatorEvent>();

        public AnimatorState(string name, float length, string next)
        {
            this.name = name;
            this.length = length;
            this.next = next;
        }

        /// <summary>SendMessage(message) to the animator's GameObject at `time` seconds into the state.</summary>
        public AnimatorState Event(float time, string message) => Add(new AnimatorEvent { time = time, message = message });

        /// <summary>Host code run with the animator's GameObject at `time` seconds into the state.</summary>
        public AnimatorState Event(float time, Action<GameObject> action) => Add(new AnimatorEvent { time = time, action = action });

        private AnimatorState Add(AnimatorEvent e)
        {
            int i = events.Count;
            while (i > 0 && events[i - 1].time > e.time) i--;
            events.Insert(i, e);
            return this;
        }
    }

    internal class AnimatorEvent
    {
        public float time;
        public string message;
        public Action<GameObject> action;
    }

    /// <summary>A transition to `to` when all its conditions hold; more conditions chain on (AND).</summary>
    public class AnimatorTransition
    {
        public readonly string to, from;
        internal readonly List<AnimatorCondition> conditions = new List<AnimatorCondition>();

        public AnimatorTransition(string to, string from)
        {
            this.to = to;
            this.from = from;
        }

        internal bool HasTrigger => conditions.Exists(c => c.op == null);
        internal bool Holds(Animator a) => conditions.TrueForAll(a.Holds);

        public AnimatorTransition Trigger(string name) => Add(name, null, 0f);
        public AnimatorTransition Bool(string name, bool value) => Add(name, "==", value ? 1f : 0f);
        public AnimatorTransition Int(string name, int value) => Add(name, "==", value);
        /// <summary>op: "&gt;", "&lt;", "&gt;=", "&lt;=", "==", "!=".</summary>
        public AnimatorTransition Float(string name, string op, float value) => Add(name, op, value);

        private AnimatorTransition Add(string name, string op, float value)
        {
            conditions.Add(new AnimatorCondition { name = name, op = op, value = value });
            return this;
        }
    }

    internal class AnimatorCondition
    {
        public string name, op;         // op null = trigger
        public float value;

        public static bool Compare(float a, string op, float b) => op switch
        {
            ">" => a > b,
            "<" => a < b,
            ">=" => a >= b,
            "<=" => a <= b,
            "!=" => a != b,
            _ => a == b,
        };
    }
}
