/*
 * Forwards each pointer press on this UI element to every listener wired into OnClick.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ButtonController : MonoBehaviour,IPointerDownHandler
{
    public UnityEvent OnClick = null; 
    public virtual void OnPointerDown(PointerEventData ped)
    {
        OnClick.Invoke();
    }
}
