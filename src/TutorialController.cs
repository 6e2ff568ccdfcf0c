/*
 * Runs the level's tutorial as a numbered step counter shared with the brother
 * (TutorialManController), the finger and the Director. SetTutorialState advances tutorialStep and
 * sets, for that step, which finger hint the brother shows and which bubble animation plays,
 * usually raising isNextQuestCome so the brother signals a new quest. Each frame Update checks
 * player state (skill type, ultra timers, a trigger zone) and sets isCurrentQuestComplete; the
 * check at the top of the next Update then advances the step. FingerController reads tutorialStep
 * and the isFirst flags to decide where to point.
 */
using UnityEngine;
using DG.Tweening;
using Magink;

public class TutorialController : MonoBehaviour
{
    [SerializeField]
    private Canvas tutorialCanvas;
    //场景中心
    [SerializeField]
    private Transform sceneCenter;
    //大哥
    [SerializeField]
    private TutorialManController tutorialMan;
    [SerializeField]
    private FingerController finger;
    [SerializeField]
    private TutorialBubbleController tutorialBubble;
    //轮到下一个任务的触发器
    [SerializeField]
    private ColliderControl isPlayerIn;
    /// <summary>
    /// Starts at 0; the SetTutorialState call in Start makes it 1 before the first Update.
    /// </summary>
    public int tutorialStep;
    /// <summary>
    /// Set by CheckUltraSkill, by the step-6 check and by TutorialManController.CompleteQuest; read
    /// at the top of the next Update, and SetTutorialState clears it.
    /// </summary>
    public bool isCurrentQuestComplete;
    /// <summary>
    /// These flags are set once, on the first switch to ice in step 3 or lightning in step 5;
    /// FingerController uses them to move the finger from the bottle back to the attack-skill
    /// marker.
    /// </summary>
    public bool isFirstChangeToIce;
    public bool isFirstChangeToLighting;
    /// <summary>
    /// Set once when the lightning ultra is first cast in step 9; FingerController reads it to
    /// follow the ultra's world position.
    /// </summary>
    public bool isFirstLightningUltra;
    [SerializeField]
    private Transform playerStartPoint;

    public AudioSource myAudioSource;

    private bool isFirstUpdate = true;

    void Start()
    {
        CameraController.getInstance().ResetFov();
        UIManager.getInstance().ShowMainUI(false);
        PlayerController.getInstance().skillType = SkillType.fire;
        // Moves from step 0 to step 1 and sets up the first hint.
        SetTutorialState();
        GameManager.getInstance().playerStartPoint = playerStartPoint.position;
    }

    void Update()
    {
        // Deferred to the first Update so the Director's cutscene begins after every object
        // present at scene load has run Start.
        if (isFirstUpdate)
        {
            Director.getInstance().PlayCurrentAnimation();
            isFirstUpdate = false;
        }
        if (isCurrentQuestComplete)
        {
            // Stops the finger from repositioning until CanChangePos is called again, so it does
            // not jump to the new step's marker while still showing the old hint.
            finger.isCloseComplete = false;
            SetTutorialState();
        }
        CheckSkillType(tutorialStep);
        CheckUltraSkill(tutorialStep);
        // Step 6 ends when the player enters the isPlayerIn trigger while the flash hint is up;
        // all ground fire is cleared at that moment.
        if (tutorialStep == 6 && isPlayerIn.touched && tutorialMan.isPlaySeeTheBubble)
        {
            tutorialMan.DestoryAllGroundFire();
            isCurrentQuestComplete = true;
        }

        // Before step 4, fire MP is reset to 100 every frame, so the early fire lessons cannot run
        // out of MP.
        if (tutorialStep < 4)
            PlayerController.getInstance().fireMP = 100;

        // Raised every frame while the lightning ultra countdown is at or below zero in step 10;
        // the brother acts on it when the player reaches him.
        if (tutorialStep == 10 && PlayerController.getInstance().lightningUltraCountDown <= 0)
        {
            tutorialMan.isNextQuestCome = true;
        } 
    }

    /// <summary>
    /// Steps 7 and 8 complete when PlayerController shows the ultra was cast: fire MP lock time
    /// above zero, or ice ultra countdown above zero.
    /// </summary>
    private void CheckUltraSkill(int step)
    {
        switch (step)
        {
            case 7:
                if (PlayerController.getInstance().fFireMpCantUseTime > 0)
                {
                    finger.isCloseComplete = false;
                    isCurrentQuestComplete = true;
                    tutorialMan.isNextQuestCome = true;
                    finger.Close();
                }
                break;
            case 8:
                if (PlayerController.getInstance().iceUltraCountDown > 0)
                {
                    finger.isCloseComplete = false;
                    tutorialMan.isNextQuestCome = true;
                    isCurrentQuestComplete = true;
                    finger.Close();
                }
                break;
            case 9:
                // Step 9 does not complete the quest here. It sets the lightning ultra countdown
                // and the area's end time to large fixed values, and switches the finger to
                // KeepStay; isFirstLightningUltra keeps this block to a single run.
                if (PlayerController.getInstance().lightningUltraCountDown > 0 && !isFirstLightningUltra)
                {
                    PlayerController.getInstance().lightningUltraCountDown = 99999;
                    CastLightningUltraArea.getInstance().ultraEndTime = 9999;
                    isFirstLightningUltra = true;
                    finger.isCloseComplete = false;
                    finger.Close();
                    // KeepStay fires Show after Close and records KeepStay for FixedUpdate to play
                    // once CanChangePos runs.
                    finger.KeepStay();
                }
                break;
        }
    }

    /// <summary>
    /// Watches for the first switch to ice in step 3 and to lightning in step 5. Neither advances
    /// the step; each closes the finger, queues a drag hint and a new bubble animation, and raises
    /// isNextQuestCome so the brother offers that skill's lesson.
    /// </summary>
    private void CheckSkillType(int step)
    {
        switch (step)
        {
            case 3:
                if (PlayerController.getInstance().skillType == Magink.SkillType.ice && !isFirstChangeToIce)
                {
                    finger.isCloseComplete = false;
                    finger.Close();
                    tutorialMan.showFinger = delegate
                    {
                        finger.ShowDrag();
                    };
                    tutorialBubble.nextAnimation = "Ice Tornado";
                    tutorialMan.isNextQuestCome = true;
                    isFirstChangeToIce = true;
                }
                break;
            case 5:
                if (PlayerController.getInstance().skillType == Magink.SkillType.lightning && !isFirstChangeToLighting)
                {
                    finger.isCloseComplete = false;
                    finger.Close();
                    tutorialMan.showFinger = delegate
                    {
                        finger.ShowDrag();
                    };
                    tutorialBubble.nextAnimation = "Lightning Bolt";
                    tutorialMan.isNextQuestCome = true;
                    isFirstChangeToLighting = true;
                }
                break;
        }
    }

    /// <summary>
    /// Always increments first, so each call moves exactly one step, and steps past 10 get no
    /// setup. Steps 3 and 5 close the current hint and give an immediate Click hint instead of
    /// waiting for the brother. Step 9 sets a hint without raising isNextQuestCome, and step 10
    /// only closes the bubble and finger.
    /// </summary>
    public void SetTutorialState()
    {
        isCurrentQuestComplete = false;
        tutorialStep++;
        switch (tutorialStep)
        {
            case 1:
                // Stored, not called: the brother calls showFinger when the player reaches him
                // while isNextQuestCome is set.
                tutorialMan.showFinger = delegate
                {
                    finger.ShowDrag();
                };
                tutorialMan.isNextQuestCome = true;
                tutorialBubble.nextAnimation = "Small Fire Ball";
                break;
            case 2:
                tutorialMan.showFinger = delegate
                {
                    finger.ShowStayAndDrag();
                };
                tutorialMan.isNextQuestCome = true;
                tutorialBubble.nextAnimation = "LavaBall";
                break;
            case 3:
                tutorialMan.CloseBubbleAndFinger();
                // Reveals the ink bottles over 0.5 s so the player can switch skill, which
                // CheckSkillType watches for in this step.
                UIManager.getInstance().ShowInkBottle(true, 0.5f);
                finger.Click();
                break;
            case 4:
                UIManager.getInstance().ShowHPBar(true, 0.5f);
                tutorialMan.showFinger = delegate
                {
                    finger.Click();
                };
                tutorialMan.isNextQuestCome = true;
                tutorialBubble.nextAnimation = "Ice Shield";
                break;
            case 5:
                tutorialMan.CloseBubbleAndFinger();
                finger.Click();
                break;
            case 6:
                tutorialMan.showFinger = delegate
                {
                    finger.Click();
                };
                tutorialMan.isNextQuestCome = true;
                tutorialBubble.nextAnimation = "Flash";
                break;
            case 7:
                tutorialMan.showFinger = delegate
                {
                    finger.Click();
                };
                tutorialMan.isNextQuestCome = true;
                tutorialBubble.nextAnimation = "Fire Sign";
                break;
            case 8:
                tutorialMan.showFinger = delegate
                {
                    finger.Click();
                };
                tutorialMan.isNextQuestCome = true;
                tutorialBubble.nextAnimation = "Ice Sign";
                break;
            case 9:
                tutorialMan.showFinger = delegate
                {
                    finger.Click();
                };
                tutorialBubble.nextAnimation = "Lightning Sign";
                break;
            case 10:
                tutorialMan.CloseBubbleAndFinger();
                break;
        }
    }
}
