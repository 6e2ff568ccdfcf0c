/*
 * Moves a tutorial finger hint over the target of the current tutorial step and plays a hint
 * animation on it. The Show-style methods fire the animator's Show trigger and record which state
 * to play next, and Close fires the Close trigger. After CanChangePos sets isCloseComplete, every
 * physics step reads tutorialController.tutorialStep, moves the finger to that step's marker and
 * plays the recorded state. TutorialController clears isCloseComplete before each change, so the
 * finger holds still between a Close and the next CanChangePos.
 */
using UnityEngine;

public class FingerController : MonoBehaviour
{
    [SerializeField]
    private RectTransform myRect;
    [SerializeField]
    private RectTransform ultraPos;
    [SerializeField]
    private RectTransform iceBottlePos;
    [SerializeField]
    private RectTransform lightningBottlePos;
    [SerializeField]
    private RectTransform teachAttackSkillPos;

    [SerializeField]
    private Transform teachShieldPos;
    [SerializeField]
    private Transform teachFlashPos;
    [SerializeField]
    private Transform lightningUltraPos;
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private TutorialController tutorialController;

    [SerializeField]
    private bool closeTrigger;
    private string nextAnimation;
    public bool isCloseComplete;

    [SerializeField]
    private bool isFirstLightingUltra;

    private void FixedUpdate()
    {
        // Repositioning runs every physics step, so targets given as world positions keep tracking
        // the camera while the flag stays set.
        if (isCloseComplete)
        {
            SetPos(tutorialController.tutorialStep);
            animator.Play(nextAnimation, 0);
        }
    }
    
    /// <summary>
    /// UI markers are copied by anchors and anchoredPosition; steps 4 and 6 and the later part of
    /// step 9 project a world marker through the main camera instead. Steps outside 1 to 9 leave
    /// the finger where it is.
    /// </summary>
    public void SetPos(int step)
    {
        switch (step)
        {
            case 1:
                myRect.anchorMax = teachAttackSkillPos.anchorMax;
                myRect.anchorMin = teachAttackSkillPos.anchorMin;
                myRect.anchoredPosition = teachAttackSkillPos.anchoredPosition;
                break;
            case 2:
                myRect.anchorMax = teachAttackSkillPos.anchorMax;
                myRect.anchorMin = teachAttackSkillPos.anchorMin;
                myRect.anchoredPosition = teachAttackSkillPos.anchoredPosition;
                break;
            case 3:
                // In step 3 the finger points at the ice bottle until TutorialController records
                // the first switch to ice, then returns to the attack-skill marker; step 5 does
                // the same with the lightning bottle.
                if (!tutorialController.isFirstChangeToIce)
                {
                    myRect.anchorMax = iceBottlePos.anchorMax;
                    myRect.anchorMin = iceBottlePos.anchorMin;
                    myRect.anchoredPosition = iceBottlePos.anchoredPosition;
                }
                else
                {
                    myRect.anchorMax = teachAttackSkillPos.anchorMax;
                    myRect.anchorMin = teachAttackSkillPos.anchorMin;
                    myRect.anchoredPosition = teachAttackSkillPos.anchoredPosition;
                }
                break;
            case 4:
                // WorldToScreenPoint returns screen pixel coordinates, which are assigned straight
                // to the finger's position.
                myRect.position = Camera.main.WorldToScreenPoint(teachShieldPos.position);
                break;
            case 5:
                if (!tutorialController.isFirstChangeToLighting)
                {
                    myRect.anchorMax = lightningBottlePos.anchorMax;
                    myRect.anchorMin = lightningBottlePos.anchorMin;
                    myRect.anchoredPosition = lightningBottlePos.anchoredPosition;
                }
                else
                {
                    myRect.anchorMax = teachAttackSkillPos.anchorMax;
                    myRect.anchorMin = teachAttackSkillPos.anchorMin;
                    myRect.anchoredPosition = teachAttackSkillPos.anchoredPosition;
                }
                break;
            case 6:
                myRect.position = Camera.main.WorldToScreenPoint(teachFlashPos.position);
                break;
            case 7:
                myRect.anchorMax = ultraPos.anchorMax;
                myRect.anchorMin = ultraPos.anchorMin;
                myRect.anchoredPosition = ultraPos.anchoredPosition;
                break;
            case 8:
                myRect.anchorMax = ultraPos.anchorMax;
                myRect.anchorMin = ultraPos.anchorMin;
                myRect.anchoredPosition = ultraPos.anchoredPosition;
                break;
            case 9:
                // The first pass with zero lightning MP lock time points at the ultra button and
                // sets isFirstLightingUltra, so this branch runs once. After the ultra is cast
                // (lock time above zero) and TutorialController has set its own flag, the finger
                // follows lightningUltraPos. Any other combination leaves the finger in place.
                if (PlayerController.getInstance().fLightningMpCantUseTime == 0 && !isFirstLightingUltra)
                {
                    isFirstLightingUltra = true;
                    myRect.anchorMax = ultraPos.anchorMax;
                    myRect.anchorMin = ultraPos.anchorMin;
                    myRect.anchoredPosition = ultraPos.anchoredPosition;
                }
                else if(PlayerController.getInstance().fLightningMpCantUseTime > 0 && tutorialController.isFirstLightningUltra)
                {
					myRect.position = Camera.main.WorldToScreenPoint(lightningUltraPos.position);
				}
                break;
        }
    }
    
    /// <summary>
    /// Only stores the state name; FixedUpdate does not play it until CanChangePos has set
    /// isCloseComplete.
    /// </summary>
    public void ShowDrag()
    {
        animator.SetTrigger("Show");
        nextAnimation = "Drag";
    }

    public void ShowStayAndDrag()
    {
        animator.SetTrigger("Show");
        nextAnimation = "Stay and Drag";
    }
    
    public void KeepStay()
    {
        animator.SetTrigger("Show");
        nextAnimation = "KeepStay";
    }
    
    public void Click()
    {
        animator.SetTrigger("Show");
        nextAnimation = "Click";
    }

    /// <summary>
    /// Fires the trigger only and leaves isCloseComplete alone; TutorialController clears that flag
    /// itself before calling Close.
    /// </summary>
    public void Close()
    {
        animator.SetTrigger("Close");
    }

    /// <summary>
    /// Nothing in this class clears the flag again; TutorialController resets it on each step
    /// change.
    /// </summary>
    public void CanChangePos()
    {
        isCloseComplete = true;
    }
}
