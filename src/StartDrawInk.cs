/*
 * Starts handwriting when a pointer is released past half the rect's width or half its height,
 * measured in the rect's local space.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StartDrawInk : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler
{
    public RectTransform rect;
    public Rect test;
    [SerializeField] private HandwritingContorler hwController;
    void Start()
    {
        // test keeps a copy of the rect's size taken at Start.
        test = rect.rect;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public virtual void OnPointerUp(PointerEventData ped)
    {
        Vector2 point;
        // Local coordinates are relative to the rect's pivot. With a centered pivot, half the
        // width is the right edge and half the height is the top edge.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, ped.position, ped.pressEventCamera, out point);
        print("up  "+point);
        // Only releases to the right or above trigger drawing. A release in the rect or to its
        // left or below does nothing.
        if(point.x >(rect.rect.width / 2) || point.y >(rect.rect.height / 2))
        {
            hwController.start_drawing();
        }      
    }

    public virtual void OnPointerDown(PointerEventData ped)
    {
        print("down  "+ped.position);
    }

    public virtual void OnDrag(PointerEventData ped)
    {
    }

    
}
