/*
 * Classifies each press on this area as a tap, a hold or a drag, and triggers the matching player
 * skill. A release before clickTime that moved 20 px or less casts SpellClickSkill at the world
 * point. A press held longer than clickTime without moving calls StartChargingLavaBall every
 * frame. A release after a hold or a drag casts SpellDragSkill in the press-to-release direction.
 * The OnPointerDown, OnDrag and Update steps share mPressDown, mDragged and mStay, and OnPointerUp
 * resets them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CastSpellsArea_Controller : MonoBehaviour ,IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    //按壓偵測區
    public Image bgImg;

    public float touchStartTime;
    public float touchEndTime;

    [SerializeField] private bool mDragged;
    
    [SerializeField] private bool mPressDown;

    [SerializeField] private bool mStay;
    private Vector3 upPos;

    private Vector3 lastDragPos;
    public float length;
    public Vector2 touchpoint;
    public float clickTime = 0.23f;

    #region - 測試用UI -
    [SerializeField] private Text touchTime;
    [SerializeField] private Text dragLength;
    [SerializeField] private Text touchTimeInPanel;
    [SerializeField] private Text dragLengthInPanel;
    #endregion
    void Update()
    {
        
        // With the default 0.23 s, a press at t = 1.0 that has not moved becomes a hold from the
        // first frame after t = 1.23.
        if (mPressDown && !mDragged && Time.time - touchStartTime > clickTime)
        {
            mStay = true;
        }else
        {
            mStay = false;
        }

        if (mStay && mPressDown)
        {
            // This is called every frame the hold lasts, not once.
            PlayerController.getInstance().StartChargingLavaBall();
        }
    }
    public virtual void OnPointerDown(PointerEventData ped)
    {   
        touchpoint = ped.position;
        touchStartTime = Time.time;
        mPressDown = true;
        lastDragPos = new Vector3(ped.position.x,ped.position.y,0);
    }

    public virtual void OnDrag(PointerEventData ped)
    {
        // The threshold is 20 screen pixels from the press point.
        if (Vector2.Distance(ped.position,touchpoint) > 20)
        {
            mDragged = true;
        }
    }

    public virtual void OnPointerUp(PointerEventData ped)
    {
        length = Vector2.Distance(touchpoint,ped.position);

        touchEndTime = Time.time;
        upPos = ped.position;

        // The move is checked again at release, so a quick flick counts as a drag even when OnDrag
        // did not cross the threshold.
        if ((new Vector2(upPos.x,upPos.y) - touchpoint).magnitude > 20)
        {
            mDragged = true;
        }


        // mStay holds the value from the last Update. A hold that then moves is caught by mDragged
        // instead.
        if (!mStay && !mDragged)
        {
            //單點
            PlayerController.getInstance().SpellClickSkill(Camera.main.ScreenToWorldPoint(new Vector3(upPos.x,upPos.y,3)));
        }else if(mDragged || mStay)
        {

            // lastDragPos is only set on press, so this is the direction from start to release;
            // both z are 0, so it lies in the screen plane.
            Vector3 tmp = upPos - lastDragPos;
            // Vector3.Normalize returns zero for a near-zero vector. A hold released in place
            // therefore passes a zero direction.
            PlayerController.getInstance().SpellDragSkill(Vector3.Normalize(tmp));
        }


        // mStay is not reset here. The next Update clears it because mPressDown is now false.
        mPressDown = false;
        mDragged = false;
    }
}
