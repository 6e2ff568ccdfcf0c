// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the GetComponent family on the owner object,
// enabled (OnEnable/OnDisable), coroutines, Invoke/InvokeRepeating and print.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken, live, started, pending;

        public Component()
        {
        }

        public GameObject gameObject => go;
        public Transform transform => go?.tr;

        public override string name
        {
            get => go?.nm;
            set
            {
                if (go is not null)
                {
                    go.nm = value;
                }
            }
        }

        public string tag
        {
            get => go.tag;
            set => go.tag = value;
        }

        // Whether the frame loop may call it (Behaviour.enabled; other components are always on).
        internal virtual bool On => true;

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    if (go is not null)
                    {
                        StandIn.RefreshComp(this);
                    }
                }
            }
        }

        internal override bool On => on;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        // Runs at once to the first yield; refused (error) on an inactive object, as Unity does.
        public Coroutine StartCoroutine(IEnumerator routine) => StandIn.StartRoutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = StandIn.FindMethod(GetType(), methodName, value != null ? 1 : 0);
            if (m is null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator e;
            try
            {
                e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (Exception ex)
            {
                StandIn.Report(ex);
                return null;
            }
            return StandIn.StartRoutine(this, e, methodName);
        }

        public void StopCoroutine(string methodName) => StandIn.StopRoutines(r => ReferenceEquals(r.owner, this) && r.name == methodName);

        public void StopAllCoroutines() => StandIn.StopRoutines(r => ReferenceEquals(r.owner, this));

        // Invokes run in scaled time after Update's coroutines; they survive disabling, not destruction.
        public void Invoke(string methodName, float time) => StandIn.invokes.Add(new StandIn.Call(this, methodName, time, -1f));

        /// <summary>
        /// No check on repeatRate is made here, unlike Unity, which rejects a repeat rate that is
        /// zero or nearly zero.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            StandIn.invokes.Add(new StandIn.Call(this, methodName, time, repeatRate));

        public void CancelInvoke(string methodName) => StandIn.CancelInvokes(this, methodName);
    }
}
