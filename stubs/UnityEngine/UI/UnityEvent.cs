// Stand-in for UnityEngine.Events.UnityEvent and UnityAction: a list of listeners invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Serializable so Instantiate copies it by value (the copy gets its own list of the same listeners).</summary>
    [Serializable]
    public class UnityEvent
    {
        [SerializeField] private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}
