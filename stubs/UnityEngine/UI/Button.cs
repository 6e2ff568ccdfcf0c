// Stand-in for UnityEngine.UI.Button: onClick, invoked by PointerInput.Click when enabled and interactable.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent mOnClick = new ButtonClickedEvent();
        public bool interactable = true;

        public ButtonClickedEvent onClick { get => mOnClick; set => mOnClick = value; }
    }
}
