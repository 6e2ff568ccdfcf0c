/*
 * Controls the brother who teaches the tutorial. He walks to points given through movePoint, turns
 * to face the player, and when the player is inside his trigger while isNextQuestCome is set,
 * presents the next lesson: either the Director's next cutscene, or the showFinger delegate plus
 * the tutorial bubble. He also performs the demonstrations the cutscenes ask for, namely a line of
 * ground fire, a flash to another point, fireballs at the player, a thumb-up and the darkening.
 * State shared with TutorialController is the isNextQuestCome and isPlaySeeTheBubble flags, the
 * showFinger delegate and the step number he reads from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Magink;

public class TutorialManController : MonoBehaviour
{
    //移动速度
    [SerializeField]
    private float moveSpeed;
    [SerializeField]
    private GameObject objThumb;
    [SerializeField]
    private GameObject objDarkLight;
    [SerializeField]
    private GameObject objGroundFire;
    [SerializeField]
    private GameObject objGroundFireCollider;
    [SerializeField]
    private GameObject objColliderController;
    [SerializeField]
    [Header("Shake Camera")]
    private float dura;
    [SerializeField]
    private float str;
    [SerializeField]
    private int vibrato;
    [SerializeField]
    private float rand;
    [SerializeField]
    private bool fadeOut;
    //是否去到下一个任务
    public bool isNextQuestCome = false;
    /// <summary>
    /// Flames from GenGroundFire, in spawn order; DestoryAllGroundFire and KillGroundFire index
    /// into it.
    /// </summary>
    private List<GameObject> groundFireList = new List<GameObject>();
    /// <summary>
    /// True while a hint bubble and finger are on screen; Update closes them and clears this when
    /// isNextQuestCome next goes up.
    /// </summary>
    public bool isPlaySeeTheBubble = false;
    /// <summary>
    /// Set and cleared only by the trigger callbacks for objects tagged Player.
    /// </summary>
    private bool isPlayerNearby = false;
    //黑屏时的黑团
    private List<GameObject> darkLights = new List<GameObject>();
    //是否到达目的地
    private bool isArriveTarget = true;
    //是否需要朝向玩家
    public bool isFacePlayer = true;
    //目的地
    private Vector3 mMovePoint;
    //小火球
    [SerializeField]
    private GameObject fireball;
    //闪现
    [SerializeField]
    private GameObject objFlash;
    [SerializeField]
    private GameObject objFlashInk;
    [SerializeField]
    private ShockMarkController shockMark;
    //教程对话框
    public TutorialBubbleController tutorialBubble;
    //气泡框出现的位置
    [SerializeField]
    private Transform showBubblePoint;
    [SerializeField]
    private TutorialController tutorialController;
    //手指
    [SerializeField]
    private FingerController finger;
    //动画控制器
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private Light directionLight;
    //手指显示需要传入的函数
    public ShowFinger showFinger;
    //人物的sprite
    [SerializeField]
    private SpriteRenderer mySprite;
    //翻转后的坐标
    private Vector3 flashPos;

    [SerializeField]
    private AudioClip woosh;
    [SerializeField]
    private AudioClip woodHit;
    [SerializeField]
    private AudioClip brotherExplode;
    private AudioSource myAudioSource;

    public bool sw;

    /// <summary>
    /// The setter turns the sprite toward the target and clears isArriveTarget so Update starts
    /// walking. Example: brother at x = 2, target x = -1 gives flipX true; an equal x keeps the
    /// current flip.
    /// </summary>
    public Vector3 movePoint
    {
        get
        {
            return mMovePoint;
        }
        set
        {
            mMovePoint = value;
            if(mMovePoint.x > transform.position.x)
            {
                mySprite.flipX = false;
            }
            else if(mMovePoint.x < transform.position.x)
            {
                mySprite.flipX = true;
            }
            isArriveTarget = false;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        shockMark.Appear();
        myAudioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isFacePlayer)
        {
            // Equal x values leave the flip unchanged.
            if (PlayerController.getInstance().transform.position.x - transform.position.x > 0)
            {
                mySprite.flipX = false;
            }
            else if (PlayerController.getInstance().transform.position.x - transform.position.x < 0)
            {
                mySprite.flipX = true;
            }
        }

        // The bubble follows showBubblePoint every frame, visible or not.
        tutorialBubble.transform.position = showBubblePoint.position;

        // When a new quest arrives while the old hint is still up, the shock mark returns and the
        // old hint closes; in steps 8 and 9 only the bubble closes and the finger stays.
        if (isNextQuestCome && isPlaySeeTheBubble)
        {
            shockMark.Appear();
            if(tutorialController.tutorialStep != 8 && tutorialController.tutorialStep != 9)
            {
                CloseBubbleAndFinger();
            }
            else if (tutorialController.tutorialStep == 8 || tutorialController.tutorialStep == 9)
            {
                CloseBubble();
            }
            isPlaySeeTheBubble = false;
        }

        if (isPlayerNearby)
        {
            WhenPlayerNearby();
        }

        // Arrival is within 0.1 units. Until then each frame replays the walk state and steps
        // toward the point; on arrival the idle state plays.
        if (!isArriveTarget)
        {
            if (Vector3.Distance(transform.position, movePoint) < 0.1f)
            {
                isArriveTarget = true;
                animator.Play("Bro_Idle");
            }
            else
            {
                MoveToPos(movePoint);
            }
        }
        // Runs PlayDarken once each time sw is set, then resets sw.
        if (sw)
        {
            sw = !sw;
            PlayDarken();
        }
    }

    private void PlayWooshSound()
    {
        myAudioSource.PlayOneShot(woosh);
    }

    private void PlayWoodHit()
    {
        myAudioSource.PlayOneShot(woodHit);
    }

    //移动过去
    public void MoveToPos(Vector3 targetPoint)
    {
        animator.Play("Bro_Walk");
        // dir has unit length, so each frame moves moveSpeed × deltaTime units. Translate without
        // a Space argument moves along the object's local axes.
        Vector3 dir = (targetPoint - transform.position).normalized;
        gameObject.transform.Translate(dir * moveSpeed * Time.deltaTime);
    }

    //出现拇指
    public void ShowThumb()
    {
		// Thumb x scale is 2 with the player to the left and -2 to the right, mirroring it; at
		// equal x the thumb keeps its current scale.
		if (PlayerController.getInstance().transform.position.x < transform.position.x)
		{
			objThumb.transform.DOScale(new Vector3(2, 2, 2), 0.5f).SetEase(Ease.OutElastic);
		}
		else if (PlayerController.getInstance().transform.position.x > transform.position.x)
		{
			objThumb.transform.DOScale(new Vector3(-2, 2, 2), 0.5f).SetEase(Ease.OutElastic);
		}
	}

    public void CloseThumb()
    {
        objThumb.transform.DOScale(0, 0.3f);
    }

    //关对话框
    public void CloseBubble()
    {
        tutorialBubble.Close();
    }

    public void CloseBubbleAndFinger()
    {
        tutorialBubble.Close();
        finger.Close();
    }

    public void PlayDarken()
    {
        animator.Play("Bro_Darken");
        // Also fades TutorialController's audio source to silence over 3 s.
        tutorialController.myAudioSource.DOFade(0, 3);
    }

    private void PlayBrotherExplodeClip()
    {
        myAudioSource.PlayOneShot(brotherExplode);
    }

    //伤害玩家
    public void HurtPlayer()
    {
        // Points from the brother to the player and is passed as the direction of the hit.
        Vector3 hurtDir = PlayerController.getInstance().transform.position - transform.position;
        PlayerController.getInstance().GetHurt(1, hurtDir);
        NumberManager.getInstance().GeneratorNumber(0, Vector3.zero, hurtDir, 0);
    }

    //发射小火球
    public void SpellFireBallToPlayer()
    {
        Vector3 fireballDir = PlayerController.getInstance().transform.position - transform.position;
        float z = Vector3.Angle(Vector3.right, fireballDir);
        // Vector3.Angle returns 0 to 180 degrees, so targets below the brother are reflected: a
        // direction of (1, -1) gives 45, which becomes 315 degrees about z.
        if (fireballDir.y < 0)
        {
            z = 360 - z;
        }
        // Hitting something with the fireball's collider completes the current quest through
        // CompleteQuest.
        Instantiate(fireball, transform.position, Quaternion.AngleAxis(z, Vector3.forward)).GetComponent<ColliderControl>().OnEnter.AddListener(CompleteQuest);
    }

    //地面着火
    public void SpellGroundFire(Vector3 startPoint, Vector3 dir, int count)
    {
        animator.Play("Bro_GroundFire");
        StartCoroutine(StarGenGroundFire(startPoint, dir, count));
    }

    /// <summary>
    /// The first flame appears 1.2 s after the ground-fire animation starts.
    /// </summary>
    IEnumerator StarGenGroundFire(Vector3 currentGenPoint, Vector3 dir, int count)
    {
        yield return new WaitForSeconds(1.2f);
        StartCoroutine(GenGroundFire(currentGenPoint, dir, count));
    }

    /// <summary>
    /// Recursive: each call spawns one flame, waits 0.1 s, then starts the next 0.25 units further
    /// along dir with count - 1, so count n yields n + 1 flames and count 0 still spawns one. The
    /// shared collider is switched on with every flame.
    /// </summary>
    IEnumerator GenGroundFire(Vector3 currentGenPoint, Vector3 dir, int count)
    {
        objGroundFireCollider.SetActive(true);
        groundFireList.Add(Instantiate(objGroundFire, currentGenPoint, transform.rotation));
        yield return new WaitForSeconds(0.1f);
        if (count > 0)
        {
            count--;
            StartCoroutine(GenGroundFire(currentGenPoint + 0.25f * dir.normalized, dir, count));
        }
    }

    //销毁地面上的火
    public void DestoryAllGroundFire()
    {
        // Closing is staggered by 0.1 s per flame, and each flame is destroyed 0.85 s after its
        // close animation starts. Flames destroyed by an earlier call are dropped first.
        groundFireList.RemoveAll(fire => fire == null);
        for (int i = 0; i < groundFireList.Count; i++)
        {
            StartCoroutine(KillGroundFire(i, i * 0.1f));
        }
    }

    /// <summary>
    /// The shared ground-fire collider turns off as soon as the first of these coroutines starts,
    /// not when the flames finish closing.
    /// </summary>
    IEnumerator KillGroundFire(int index, float delay)
    {
        objGroundFireCollider.SetActive(false);
        Destroy(groundFireList[index], delay+0.85f);
        yield return new WaitForSeconds(delay);
        groundFireList[index].GetComponent<Animator>().Play("Bro_GroundFire_Close");
    }

    //发射火球
    private void PlayFireballAnimation()
    {
        animator.Play("Bro_Fireball");
    }

    //完成任务
    public void CompleteQuest()
    {
        // Also stops the repeating fireball animation started in step 4 and gives the player
        // control back over 0.5 s.
        UIManager.getInstance().ShowControl(true, 0.5f);
        tutorialController.isCurrentQuestComplete = true;
        CancelInvoke("PlayFireballAnimation");
    }

    //闪现
    public void SpellFlash(Vector3 pos)
    {
        animator.Play("Bro_Flash");
        flashPos = pos;
    }

    /// <summary>
    /// Teleports to the point recorded by SpellFlash, which itself only plays Bro_Flash and stores
    /// the point.
    /// </summary>
    private void ChangePos()
    {
        transform.position = flashPos;
    }

    /// <summary>
    /// Each shake makes the next one stronger: vibrato + 3 and str + 0.03 per call, kept in these
    /// fields (vibrato 10 gives 13, then 16).
    /// </summary>
    private void StartShakeCamera()
    {
        CameraController.getInstance().Shake(dura, str, vibrato, rand, fadeOut);
        vibrato += 3;
        str += 0.03f;
    }

    /// <summary>
    /// Runs every frame the player stays in the trigger. The lesson is held back while the ice
    /// ultra countdown is running or fire MP lock time is above 25. After that, isNextQuestCome is
    /// cleared so the lesson is presented once.
    /// </summary>
    private void WhenPlayerNearby()
    {
        if (isNextQuestCome)
        {
            if(PlayerController.getInstance().iceUltraCountDown > 0)
            {
                return;
            }
            if (PlayerController.getInstance().fFireMpCantUseTime > 25)
            {
                return;
            }
            shockMark.Disappear();
            isNextQuestCome = false;
            // Steps 6 and 10 play the Director's current cutscene instead of showing a hint; step
            // 6 also enables objColliderController.
            if (tutorialController.tutorialStep == 6)
            {
                objColliderController.SetActive(true);
                Director.getInstance().PlayCurrentAnimation();
            }
            else if (tutorialController.tutorialStep == 10)
            {
                Director.getInstance().PlayCurrentAnimation();
            }
            else
            {
                showFinger();
                tutorialBubble.Show();
                isPlaySeeTheBubble = true;
            }
            // Step 4 plays the cutscene as well as the hint. It then plays the fireball animation
            // after 1.5 s and every 5 s, and hides the controls until CompleteQuest cancels the
            // repeat.
            if (tutorialController.tutorialStep == 4)
			{
                Director.getInstance().PlayCurrentAnimation();
                InvokeRepeating("PlayFireballAnimation", 1.5f, 5);
                UIManager.getInstance().ShowControl(false, 0.5f);
			}
            // Skill casting is enabled from step 1 onward.
            if(tutorialController.tutorialStep == 1)
            {
                UIManager.getInstance().CanSpellSkill(true);
            }
        }
    }

    private void GenDarkLight()
    {
        // Dark lights are parented to the brother, so they move with him until DarkTheScreen
        // destroys them.
        darkLights.Add(Instantiate(objDarkLight, transform.position, transform.rotation, transform));
    }

    //异变
    private void DarkTheScreen()
    {
        // Destroys every dark light and empties the list, sets the directional light to white at
        // once, then snaps the screen black and fades it back in over 0.5 s.
        foreach (GameObject darkLight in darkLights)
        {
            Destroy(darkLight);
        }
        darkLights.Clear();
        directionLight.DOColor(Color.white, 0);
        UIManager.getInstance().FadeBlack(true , 0);
        UIManager.getInstance().FadeBlack(false, 0.5f);
    }

    private IEnumerator IEDarkTheScreen()
    {
        UIManager.getInstance().FadeBlack(true, 0);
        yield return new WaitForSeconds(0.3f);
        UIManager.getInstance().FadeBlack(false, 1);
    }

    //碰撞回调函数
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            isPlayerNearby = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            isPlayerNearby = false;
        }
    }

    
    /// <summary>
    /// Signature of showFinger: no arguments, no result.
    /// </summary>
    public delegate void ShowFinger();
}
