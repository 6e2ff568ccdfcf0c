/*
 * Skips the Director's current animation when this element is pressed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SkipButton : MonoBehaviour, IPointerDownHandler
{

    public virtual void OnPointerDown(PointerEventData ped)
    {
        Director.getInstance().SkipCurrentAnimation();
    }
}
