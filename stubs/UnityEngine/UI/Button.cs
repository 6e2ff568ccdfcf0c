// Stand-in for UnityEngine.UI.Button: onClick, invoked by PointerInput.Click when enabled.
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

        public ButtonClickedEvent onClick { get => mOnClick; set => mOnClick = value; }
    }
}
