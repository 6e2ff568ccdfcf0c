/*
 * Drives the player character: reads joystick and touch input, moves a Rigidbody2D, and spends and
 * regenerates three separate MP pools for fire, ice and lightning. Skill prefabs are loaded from
 * Resources in Start. Casting runs in two stages: SpellClickSkill and SpellDragSkill store
 * targetPos or targetDir, set the Attack state and fire an animator trigger, while the Spell and
 * Create methods that pay MP and instantiate read those stored targets. FixedUpdate handles
 * movement, lava-ball charging and MP regeneration; Update runs the unscaled ultra and cooldown
 * timers and feeds the animator. A lazily found static instance lets other scripts reach the
 * player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Cached by getInstance on the first request.
    /// </summary>
    private static PlayerController mPlayerController;
    public float hp;
    public float maxHP;

    public float kbPower;

    public Magink.SkillType skillType;

    public List<ActiveArea> activeAreas = new List<ActiveArea>();

    public float moveSpeed;
    public float dashPower;
    public float dashTime;

    private bool invincible;

    private bool superArmour = false;

    [Header("MP")]
    public float maxMP;
    public float fireMP;
    public float iceMP;
    public float lightningMP;

    [Header("Skill")]
    public float lavaBallCost;
    public float fireBallCost;
    public float iceShieldCost;
    public float icetornadoCost;
    public float flashCost;
    public float lightningBoltCost;

    [Tooltip("玩家放大絕時的屬性")]
    public Magink.SkillType ultraSkillType = Magink.SkillType.nothing;

    [Tooltip("冰大絕持續時間")]
    public float iceUltraDuration = 10;
    
    [Header("Recovery MP")]
    public float recoveryMP;
    public float recoveryTime;
    public float lastAttackTime;

    public float flashShakeTime;
    public float flashShakePower;

    public VirtualJoystick joystick;
    public HandwritingContorler hwController;

    [Header("Skill Prefab")]
    private GameObject fireBall;
    private GameObject iceTornado;
    private GameObject lightningBolt;
    private GameObject iceShield;
    private GameObject flashInk;
    private GameObject flash;
    private GameObject lavaBall;

    [Header("Else")]
    public GameObject iceShielding;

    private float playerScale;

    private Rigidbody2D mBody;

    private Vector2 mDir;

    private Vector2 vec2LastInputDir = Vector2.right;

    public Magink.CharacterState playerState;

    public Animator animator;

    private bool idle;
    public bool dash;
    [Tooltip("玩家是否正在施放大絕")]
    public bool ultra = false;

    public float fIceMpCantUseTime;
    public float fFireMpCantUseTime;
    public float fLightningMpCantUseTime;

    [Tooltip("雷大絕持續時間")]
    public float lightningUltraDuration;
    public float lightningUltraCountDown;

    //冰大絕持續時間
    public float iceUltraCountDown;

    private Vector2 tempDir;

    [SerializeField]
    private float fGiantDashPower;

    [SerializeField]
    private float fGiantDashDist;

    [SerializeField]
    private Ease giantDashEase;

    public AnimationCurve giantDashCurve;

    private float changingTime = 0.5f;

    /// <summary>
    /// Per-skill timings and spawn offsets indexed 0 to 2. Start fills only some entries and the
    /// rest stay zero; clickSkillOffset[0] positions the lightning bolt and dragSkillOffset[1] the
    /// charging lava ball.
    /// </summary>
    private float[] clickSkillDuration = new float[3];
    private Vector3[] clickSkillOffset = new Vector3[3];

    private float[] dragSkillDuration = new float[3];
    private Vector3[] dragSkillOffset = new Vector3[3];

    private SpriteRenderer sprite;

    private Vector3 targetDir;

    private Vector3 targetPos;

    public bool charging = false;
    /// <summary>
    /// Number of completed charging steps since CreateLavaBall; a release below 1 is discarded by
    /// SpellDragSkill, and levels 2 and 3 grow the ball.
    /// </summary>
    private int lavaBallLevel;
    /// <summary>
    /// Advanced in fixed steps by ChargeLavaBall rather than reset, so charge levels fall on a grid
    /// measured from the moment CreateLavaBall ran.
    /// </summary>
    private float startChargingTime;//Time.time
    public GameObject chargingLavaBall = null;

    #region 音樂

    [SerializeField]
    private AudioClip giantAttackAudioClip;

    [SerializeField]
    private AudioClip giantAppearAudioClip;

    [SerializeField]
    private AudioClip giantDashAudioClip;

    [SerializeField]
    private AudioClip swingAudioClip;

    [SerializeField]
    private AudioClip dashAudioClip;

    [SerializeField]
    private AudioClip[] footStepAudioClips;
    /// <summary>
    /// Flipped after every footstep so left and right clips take turns.
    /// </summary>
    private bool isFootStepLeft;

    [SerializeField]
    private AudioSource myAudio;

    #endregion

    public static PlayerController getInstance()
    {
        // Searches the scene only while nothing is cached; if no PlayerController exists it logs
        // an error and returns null, and the next call searches again.
        if (mPlayerController == null)
        {
            mPlayerController = GameObject.FindObjectOfType<PlayerController>();
            if (mPlayerController == null)
            { Debug.LogError("Player doesn't has PlayerController Script"); return null; }
        }
        return mPlayerController;
    }

    void Start()
    {
        // Prefabs are loaded by path under a Resources folder; a wrong path leaves the field null
        // and the matching Instantiate call fails later.
        fireBall = Resources.Load<GameObject>("Prefab/Player/FireBall");
        iceTornado = Resources.Load<GameObject>("Prefab/Player/IceTornado");
        lightningBolt = Resources.Load<GameObject>("Prefab/Player/LightningBoltFirst");
        iceShield = Resources.Load<GameObject>("Prefab/Player/IceShield");
        flashInk = Resources.Load<GameObject>("Prefab/Player/FlashInk");
        flash = Resources.Load<GameObject>("Prefab/Player/Flash");
        lavaBall = Resources.Load<GameObject>("Prefab/Player/LavaBall");

        mBody = GetComponent<Rigidbody2D>();

        // First SpriteRenderer in the hierarchy; Twinkling expects a SpriteTwinkling component on
        // that same object.
        sprite = GetComponentInChildren<SpriteRenderer>();

        idle = true;
        dash = false;
        charging = false;
        invincible = false;
        playerState = Magink.CharacterState.Idle;

        // All three element pools start full. RecoveryMP caps them at maxMP.
        iceMP = lightningMP = fireMP = maxMP;

        dragSkillDuration[0] = 0.4f;
        dragSkillDuration[2] = 0.517f;
        dragSkillDuration[1] = 0.5f;
        dragSkillOffset[1] = new Vector3(0.073f, 1.3f, 0f);

        clickSkillDuration[1] = 0.267f;
        clickSkillOffset[0] = new Vector3(0.444f, 0.154f, 0f);
    }

    void FixedUpdate()
    {
        // A dead player neither moves nor regenerates MP.
        if (playerState == Magink.CharacterState.Death) return;
        // While hurt or during an ultra, movement and facing are left to knockback or the ultra's
        // own code, but MP below still regenerates.
        if (playerState != Magink.CharacterState.Hurt && !ultra)
        {
            // Charging takes priority over the Attack freeze, because StartChargingLavaBall also
            // puts the player into the Attack state.
            if (charging == true && chargingLavaBall != null)
            {
                ChargeLavaBall();
            }
            else if (playerState == Magink.CharacterState.Attack)
            {
                // Other attacks pin the player in place while their animation runs.
                mBody.velocity = Vector2.zero;
            }
            else
            {
                Move();
            }

            // Facing follows horizontal velocity: moving right sets scale x to -1, moving left
            // sets 1, and zero velocity keeps the last facing. GaintDash and SpellDragSkill use
            // the same convention.
            if (mBody.velocity.x > 0)
            { transform.localScale = new Vector3(-1, 1, 1); }
            else if (mBody.velocity.x < 0)
            { transform.localScale = new Vector3(1, 1, 1); }
        }
        RecoveryMP();
        // Keeps playerScale in step with the current facing while a shield exists.
        if (iceShielding != null)
        {
            if (transform.localScale.x != playerScale)
            { playerScale = transform.localScale.x; }
        }
    }

    void Update()
    {
        if (playerState == Magink.CharacterState.Death) return;
        // Ultra timers use unscaled time, so they run out on schedule even when Time.timeScale is
        // slowed or zero.
        if (lightningUltraCountDown > 0)
        {
            lightningUltraCountDown -= Time.unscaledDeltaTime;
            if (lightningUltraCountDown <= 0)
            {
                EndLightningUltra();
            }
        }
        // Remembers the last non-zero joystick direction for the giant attack and dash; it is
        // frozen while IceGiant_Dash plays, so a dash keeps its heading.
        if (joystick.Direction() != Vector2.zero)
        {
            if(!animator.GetCurrentAnimatorStateInfo(0).IsName("IceGiant_Dash"))
            {
                vec2LastInputDir = joystick.Direction();
            }
        }
        if (iceUltraCountDown > 0)
        {
            iceUltraCountDown -= Time.unscaledDeltaTime;
            if (iceUltraCountDown <= 0)
            {
                EndIceUltra();
            }
        }
        SetAnimatorParameters();
        MpCantUseCountDown();
    }

    /// <summary>
    /// Maps a UI index to an element: 0 is lightning, 1 is fire, 2 is ice, and other values are
    /// ignored. Switching to lightning or fire breaks any active ice shield; switching to ice keeps
    /// it.
    /// </summary>
    public void ChangeSkillType(int s)
    {
        switch (s)
        {
            case 0:
                if (iceShielding != null)
                { iceShielding.GetComponentInChildren<IceShield>().BreakShield(); }
                skillType = Magink.SkillType.lightning;
                break;

            case 1:
                if (iceShielding != null)
                { iceShielding.GetComponentInChildren<IceShield>().BreakShield(); }
                skillType = Magink.SkillType.fire;
                break;

            case 2:
                skillType = Magink.SkillType.ice;
                break;
        }
    }

    /// <summary>
    /// 施放大絕
    /// </summary>
    /// <param name="s"></param>
    public void SpellUltraSkill(Magink.SkillType s)
    {
        // Each element follows the same steps: refuse while that element's cooldown is non-zero,
        // drop the element from normal casting if it was selected, break any ice shield, then mark
        // the ultra and fire the animator triggers. The cooldown is set to 999 as a lock for the
        // ultra's duration; EndLightningUltra, EndIceUltra and SetFireMPCantUseTime later replace
        // it with 30 seconds.
        switch (s)
        {
            case Magink.SkillType.fire:
                if (fFireMpCantUseTime != 0) break;
                if (skillType == s) skillType = Magink.SkillType.nothing;
                if (iceShielding != null) iceShielding.GetComponentInChildren<IceShield>().BreakShield();
                ultra = true;
                ultraSkillType = s;
                animator.SetTrigger("Ultra Fire");
                animator.SetTrigger("Ultra");
                fFireMpCantUseTime = 999;
                break;

            case Magink.SkillType.ice:
                if (fIceMpCantUseTime != 0) break;
                if (skillType == s) skillType = Magink.SkillType.nothing;
                if (iceShielding != null) iceShielding.GetComponentInChildren<IceShield>().BreakShield();
                ultra = true;
                ultraSkillType = s;
                animator.SetTrigger("Ultra Ice");
                animator.SetTrigger("Ultra");
                fIceMpCantUseTime = 999;
                break;

            case Magink.SkillType.lightning:
                if (fLightningMpCantUseTime != 0) break;
                if (skillType == s) skillType = Magink.SkillType.nothing;
                if (iceShielding != null) iceShielding.GetComponentInChildren<IceShield>().BreakShield();
                ultra = true;
                ultraSkillType = s;
                animator.SetTrigger("Ultra Lightning");
                animator.SetTrigger("Ultra");
                fLightningMpCantUseTime = 999;
                break;
        }
    }

    /// <summary>
    /// 數值遊戲時間延長
    /// </summary>
    public void MpCantUseCountDown()
    {
        // Counts each cooldown down in unscaled time and clamps it at exactly 0, because callers
        // treat any non-zero value as still cooling down. Example: 30 reaches 0 after 30 real
        // seconds; a 999 lock also ticks down if it is never replaced.
        if (fIceMpCantUseTime != 0)
        {
            fIceMpCantUseTime -= Time.unscaledDeltaTime;
            if (fIceMpCantUseTime <= 0) fIceMpCantUseTime = 0;
        }

        if (fFireMpCantUseTime != 0)
        {
            fFireMpCantUseTime -= Time.unscaledDeltaTime;
            if (fFireMpCantUseTime <= 0) fFireMpCantUseTime = 0;
        }

        if (fLightningMpCantUseTime != 0)
        {
            fLightningMpCantUseTime -= Time.unscaledDeltaTime;
            if (fLightningMpCantUseTime <= 0) fLightningMpCantUseTime = 0;
        }
    }

    /// <summary>
    /// Replaces the 999 lock that SpellUltraSkill sets for fire with a 30 second cooldown.
    /// </summary>
    private void SetFireMPCantUseTime()
    {
        //Fire MP Cant Use 30sec
        fFireMpCantUseTime = 30;
    }

    /// <summary>
    /// While super armour is on, GetHurt reports a hit but applies no damage or knockback.
    /// </summary>
    public void StartSuperArmour()
    {
        superArmour = true;
    }

    public void EndSuperArmour()
    {
        superArmour = false;
    }

    /// <summary>
    /// StartLightning UltraSkill
    /// </summary>
    public void StartLightningUltra()
    {
        // Hides the dash button, starts the timer from lightningUltraDuration and slows movement
        // to 1.2; Update calls EndLightningUltra when the timer reaches zero.
        UIManager.getInstance().ShowDash(false, 1.0f);
        lightningUltraCountDown = lightningUltraDuration;
        CastLightningUltraArea.getInstance().StartLightningUltraSkill();
        SetMoveSpeed(1.2f);
    }

    public void EndLightningUltra()
    {
        // Restores the dash button and the 2.5 base speed, and starts the 30 second lightning
        // cooldown.
        UIManager.getInstance().ShowDash(true, 1.0f);
        lightningUltraCountDown = 0;
        fLightningMpCantUseTime = 30;
        SetMoveSpeed(2.5f);
        EndUltraSkill();
    }

    public void StartIceUltra()
    {
        // The player stands still at speed 0 and cannot cast normal skills until Update ends the
        // timer.
        iceUltraCountDown = iceUltraDuration;
        UIManager.getInstance().CanSpellSkill(false);
        SetMoveSpeed(0);
    }

    public void EndIceUltra()
    {
        // Replaces the 999 ice lock with a 30 second cooldown and re-enables skill casting.
        fIceMpCantUseTime = 30;
        iceUltraCountDown = 0;
        UIManager.getInstance().CanSpellSkill(true);
    }

    /// <summary>
    /// 播放巨人出現音效
    /// 動畫部分
    /// </summary>
    private void PlayGiantAppearAudio()
    {
        myAudio.PlayOneShot(giantAppearAudioClip);
    }

    public void GiantAttackMove()
    {
        myAudio.PlayOneShot(giantAttackAudioClip);
        // Pushes the player along the last joystick direction, which is right before any input
        // arrives.
        mBody.AddForce(vec2LastInputDir * fGiantDashPower);
    }

    /// <summary>
    /// 播放聲音
    /// </summary>
    private void PlayGiantDashAudio()
    {
        myAudio.PlayOneShot(giantDashAudioClip);
    }

    public void GaintDash()
    {
        // Velocity is cleared first so the tween is not mixed with existing motion.
        mBody.velocity = Vector2.zero;
        tempDir = vec2LastInputDir;

        // Tweens the body by tempDir times fGiantDashDist, relative to its current position, over
        // 1.4 seconds, shaped by giantDashCurve. tempDir is a snapshot, so later input cannot bend
        // the path.
        mBody.DOMove(tempDir * fGiantDashDist, 1.4f, false)
            .SetRelative()
            .SetEase(giantDashCurve)
            ; 
        //依照方向翻轉
        Vector3 tempScale = transform.localScale;
        if(tempDir.x > 0)
        {
            tempScale.x = -1;
        }
        else if(tempDir.x < 0)
        {
            tempScale.x = 1;
        }
        transform.localScale = tempScale;
    }

    public void EndUltraSkill()
    {
        // Clears only the ultra element; the ultra flag and the timers are left to the callers.
        ultraSkillType = Magink.SkillType.nothing;
    }

    public void SetPlayerState(Magink.CharacterState state)
    {
        playerState = state;
    }

    public void SpellIceShield(Vector3 targetPos)
    {
        // Acts as a toggle. With no shield, it pays iceMP and spawns a shield aimed at targetPos;
        // with a shield already up, the same call breaks it.
        if (iceShielding == null)
        {
            if (iceMP < iceShieldCost)
            { return; }
            // Casting stamps lastAttackTime, which pauses regeneration of the currently selected
            // element in RecoveryMP.
            lastAttackTime = Time.time;
            playerScale = transform.localScale.x;
            iceMP -= iceShieldCost;
            Vector3 dir = targetPos - transform.position;
            // Vector3.Angle is unsigned (0 to 180), so for targets below the player the angle is
            // mirrored to give a full counterclockwise 0 to 360. Example: dir (0, -1) gives 90,
            // which becomes 270, pointing straight down.
            float angle = Vector3.Angle(Vector3.right, dir);
            if (dir.y < 0)
            {
                angle = 360 - angle;
            }
            iceShielding = Instantiate(iceShield, transform.position, transform.rotation);
            // Only the first child is rotated, so the root keeps the player's rotation.
            iceShielding.transform.GetChild(0).rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
        else
        {
            iceShielding.GetComponentInChildren<IceShield>().BreakShield();
        }
    }

    public void SpellIceTornado()
    {
        if (iceMP < icetornadoCost)
        { return; }
        lastAttackTime = Time.time;
        iceMP -= icetornadoCost;
        GameObject tornado = Instantiate(iceTornado, transform.position, transform.rotation);
        IceTornado tor = tornado.GetComponent<IceTornado>();
        // Aims along targetDir, the direction stored by the last SpellDragSkill.
        tor.SetDirection(targetDir);
    }

    public void SpellFlash()
    {
        // Teleports to the tapped point stored by SpellClickSkill, plus a small fixed offset.
        // SpellFlash itself neither checks nor spends MP; CreateFlashInk is the step that pays
        // flashCost.
        transform.position = targetPos + new Vector3(-0.032f, 0.267f);
        Instantiate(flash, transform.position, transform.rotation);
        CameraController.getInstance().Shake(flashShakeTime, flashShakePower);
    }

    public void CreateFlashInk()
    {
        // Without enough MP, the pending flash is dropped by returning the player to Idle.
        if (lightningMP < flashCost)
        {
            SetPlayerState(Magink.CharacterState.Idle);
            return;
        }
        lastAttackTime = Time.time;
        lightningMP -= flashCost;
        Instantiate(flashInk, transform.position, transform.rotation);
    }

    public void SpellLightningBolt()
    {
        if (lightningMP < lightningBoltCost)
        {
            return;
        }
        lastAttackTime = Time.time;
        lightningMP -= lightningBoltCost;
        Vector3 offset = clickSkillOffset[0];
        // The offset points right when the player faces right (scale x -1) and is mirrored when
        // the player faces left.
        if (transform.localScale.x == 1)
        {
            offset.x = -offset.x;
        }
        GameObject bolt = Instantiate(lightningBolt, transform.position + offset, transform.rotation);

        // Same conversion from an unsigned angle to a full circle as in SpellIceShield.
        float angle = Vector3.Angle(Vector3.right, targetDir);
        if (targetDir.y < 0)
        {
            angle = 360 - angle;
        }
        bolt.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    public void SpellSmallFireBall()
    {
        if (fireMP < fireBallCost)
        { return; }
        lastAttackTime = Time.time;
        fireMP -= fireBallCost;
        float angle = Vector3.Angle(Vector3.right, targetDir);
        if (targetDir.y < 0)
        {
            angle = 360 - angle;
        }
        Vector3 offset = clickSkillOffset[1];
        if (transform.localScale.x == -1)
        {
            offset.x = -offset.x;
        }
        // The rotation alone carries the direction; the projectile spawns at the player's
        // position.
        Instantiate(fireBall, transform.position, Quaternion.AngleAxis(angle, Vector3.forward));
    }

    public void StartChargingLavaBall()
    {
        // Only fire can charge; any other element clears the charging flag. A new charge needs no
        // existing ball, a non-hurt state and enough fireMP, but the cost is not paid until
        // SpellLavaBall.
        if (skillType == Magink.SkillType.fire)
        {
            if (chargingLavaBall == null && playerState != Magink.CharacterState.Hurt)
            {
                if(fireMP < lavaBallCost)
                {
                    return;
                }
                lastAttackTime = Time.time;
                // Because the state is now Attack, SpellDragSkill lets a swipe through only while
                // charging is also true.
                playerState = Magink.CharacterState.Attack;
                charging = true;
            }
        }
        else
        { charging = false; }
    }

    public void CreateLavaBall()
    {
        // Starts the charge clock at level 0 and spawns the ball above the player at 0.6 scale,
        // already aimed along targetDir.
        startChargingTime = Time.time;
        lavaBallLevel = 0;
        chargingLavaBall = Instantiate(lavaBall, transform.position + dragSkillOffset[1], transform.rotation);
        chargingLavaBall.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        chargingLavaBall.GetComponent<LavaBall>().SetLavaBallScale(0.6f);
        chargingLavaBall.GetComponent<LavaBall>().SetDirection(targetDir);
    }

    private void ChargeLavaBall()
    {
        // Called from FixedUpdate while charging. Each full changingTime of 0.5 seconds adds a
        // level, and startChargingTime advances by one step instead of jumping to now. Example:
        // created at t = 10, levels 1, 2 and 3 arrive at 10.5, 11 and 11.5, with scale 0.8 at
        // level 2 and 1.0 at level 3; later levels change nothing.
        if (Time.time - startChargingTime >= changingTime)
        {
            startChargingTime += changingTime;
            lavaBallLevel++;
            if (lavaBallLevel == 2)
            {
                chargingLavaBall.GetComponent<LavaBall>().SetLavaBallScale(0.8f);
            }
            else if (lavaBallLevel == 3)
            {
                chargingLavaBall.GetComponent<LavaBall>().SetLavaBallScale(1.0f);
            }
            // Refreshing lastAttackTime keeps fire MP from regenerating while the ball is held.
            lastAttackTime = Time.time;
        }
    }

    public void SpellLavaBall()
    {
        // Hands the ball off to fly on its own and drops the reference so a new charge can start;
        // fireMP is charged only now.
        chargingLavaBall.GetComponent<LavaBall>().SpellLavaBall(targetDir);
        charging = false;
        chargingLavaBall = null;
        fireMP -= lavaBallCost;
    }

    public void SpellClickSkill(Vector3 touchPos)
    {
        // Taps are ignored while an attack is running; fire has no tap skill.
        if (playerState == Magink.CharacterState.Attack)
        {
            return;
        }
        targetPos = touchPos;
        switch (skillType)
        {
            case Magink.SkillType.fire:
                break;

            case Magink.SkillType.ice:
                SpellIceShield(touchPos);
                break;

            case Magink.SkillType.lightning:
                Vector2 touchPos2 = new Vector2(targetPos.x, targetPos.y);
                // Flash triggers only when the tap lies inside a registered ActiveArea; the first
                // matching area is enough.
                foreach (ActiveArea area in activeAreas)
                {
                    if (area.PosInArea(touchPos2))
                    {
                        SetPlayerState(Magink.CharacterState.Attack);
                        animator.SetTrigger("Flash");
                        break;
                    }
                }

                break;
        }
    }

    public void SpellDragSkill(Vector3 dir)
    {
        // Swipes are ignored during an attack unless a lava ball is charging, which is how a
        // charged ball gets released.
        if (playerState == Magink.CharacterState.Attack && !charging)
        {
            return;
        }

        targetDir = dir;

        // Faces the swipe direction, using the same flip convention as movement.
        Vector3 tempScale = transform.localScale;
        if(targetDir.x > 0)
        {
            tempScale.x = -1;
        }
        else if(targetDir.x < 0)
        {
            tempScale.x = 1;
        }
        transform.localScale = tempScale;

        // A zero swipe cancels: a charging ball shrinks to 0 and is destroyed after 1 second, and
        // the player returns to Idle.
        if (targetDir.x == 0 && targetDir.y == 0)
        {
            if (chargingLavaBall != null)
            {
                chargingLavaBall.GetComponent<LavaBall>().SetLavaBallScale(0);
                Destroy(chargingLavaBall, 1.0f);
                chargingLavaBall = null;
            }
            charging = false;
            SetPlayerState(Magink.CharacterState.Idle);
            return;
        }

        // A ball released before its first 0.5 second step is thrown away at once instead of being
        // cast.
        if (chargingLavaBall != null && lavaBallLevel < 1 && skillType == Magink.SkillType.fire)
        {
            charging = false;
            SetPlayerState(Magink.CharacterState.Idle);
            Destroy(chargingLavaBall);
            return;
        }
        // From here on, every swipe plays the swing sound; the animator trigger chosen below leads
        // to the actual cast.
        myAudio.clip = swingAudioClip;
        myAudio.Play();
        switch (skillType)
        {
            case Magink.SkillType.fire:
                // A charged ball is released; otherwise the swipe throws a small fire ball.
                if (chargingLavaBall != null)
                {
                    SetPlayerState(Magink.CharacterState.Attack);
                    animator.SetTrigger("Lava Ball");
                }
                else
                {
                    SetPlayerState(Magink.CharacterState.Attack);
                    animator.SetTrigger("Fire Ball");
                }
                break;

            case Magink.SkillType.ice:
                SetPlayerState(Magink.CharacterState.Attack);
                animator.SetTrigger("Ice Tornado");
                break;

            case Magink.SkillType.lightning:
                SetPlayerState(Magink.CharacterState.Attack);
                animator.SetTrigger("Lightning");
                break;
        }
    }
    

    private void PlayFootStepClip()
    {
        // Clips 0 and 1 are land steps and 2 and 3 are water steps, so footStepAudioClips needs at
        // least four entries.
        if(GameManager.getInstance().isPlayerInWaterArea == false)
        {
            if(isFootStepLeft == true)
            {
                myAudio.PlayOneShot(footStepAudioClips[0]);
            }
            else
            {
                myAudio.PlayOneShot(footStepAudioClips[1]);
            }
        }
        else
        {
            if (isFootStepLeft == true)
            {
                myAudio.PlayOneShot(footStepAudioClips[2]);
            }
            else
            {
                myAudio.PlayOneShot(footStepAudioClips[3]);
            }
        }
        isFootStepLeft = !isFootStepLeft;
    }

    private void Move()
    {
        // Start and stop frames only flip the idle flag; velocity is written on later frames.
        // Speed is replaced only while it is below moveSpeed, so a faster dash or knockback is not
        // overridden. Example: with moveSpeed 2.5 and a dash moving at 8, joystick input is
        // ignored while speed stays at or above 2.5.
        if (joystick.Direction() != Vector2.zero && idle && !dash)
        {
            idle = false;
        }
        else if (joystick.Direction() == Vector2.zero && !idle)
        {
            idle = true;
        }
        else if (mBody.velocity.magnitude < moveSpeed)
        {
            mDir = joystick.Direction() * moveSpeed;
            mBody.velocity = mDir;
        }
    }

    public void SetMoveSpeed(float s)
    {
        moveSpeed = s;
    }

    public void StartDash()
    {
        // During the ice ultra, dash input triggers the giant dash animation instead, unless it is
        // already playing. This check must come before the ultra test below, because
        // SpellUltraSkill sets that flag for ice too and would otherwise swallow the input.
        if(iceUltraCountDown != 0)
        {
            if(!animator.GetCurrentAnimatorStateInfo(0).IsName("IceGiant_Dash"))
            {
                animator.SetTrigger("Ice Giant Dash");
            }
            return;
        }
        if(ultra == true) return;
        if(lightningUltraCountDown != 0) return;
        if (charging == true) return;
        // A dash needs joystick input and no dash already running; its force is the joystick
        // direction times dashPower.
        if (dash == false && joystick.Direction() != Vector2.zero && playerState != Magink.CharacterState.Death)
        {
            StartCoroutine(Dash(joystick.Direction() * dashPower));
        }
    }

    private void SetAnimatorParameters()
    {
        // Refreshed every Update, so the animator always sees the current state, speed, charge and
        // ultra timers.
        animator.SetBool("Attack", playerState == Magink.CharacterState.Attack);
        animator.SetFloat("Speed", mBody.velocity.magnitude);
        animator.SetBool("Charging Lava Ball", charging);
        animator.SetFloat("LightningUltraCD", lightningUltraCountDown);
        animator.SetFloat("IceUltraCD", iceUltraCountDown);
    }

    /// <summary>
    /// 被吹飛，受到傷害
    /// </summary>
    /// <param name="damage"> 受到的傷害</param>
    /// <param name="kbDir">吹飛方向</param>
    /// <returns> 有沒有被吹飛 </returns>
    public bool GetHurt(float damage, Vector3 kbDir)
    {
        // Super armour reports the hit as landed but skips damage, knockback and the lava-ball
        // cancel.
        if (superArmour == true)
        {
            return true;
        }


        // When already hurt or invincible, the hit is reported as not landed and nothing changes.
        if (playerState == Magink.CharacterState.Hurt || invincible == true)
        {
            return false;
        }

        // Getting hit cancels a charging lava ball.
        if (chargingLavaBall != null)
        {
            lavaBallLevel = 0;
            chargingLavaBall.GetComponent<LavaBall>().SetLavaBallScale(0f);
            chargingLavaBall.GetComponent<LavaBall>().KillSelf();
            chargingLavaBall = null;
            charging = false;
        }

        hp -= damage;
        // Turns the player against the knockback: knockback to the right gives scale x 1, the
        // left-facing pose.
        if (kbDir.x > 0)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
        else if (kbDir.x < 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        // Velocity is cleared so the knockback force is not added to current movement.
        mBody.velocity = Vector2.zero;
        mBody.AddForce(kbDir * kbPower);
        if (hp <= 0)
        {
            SetPlayerState(Magink.CharacterState.Death);
            // On death, the collider is disabled so the body takes no further contacts, and
            // Gameover ends the game after a delay.
            GetComponent<BoxCollider2D>().enabled = false;
            animator.SetBool("Die", true);
            StartCoroutine("Gameover");
        }
        else
        {
            SetPlayerState(Magink.CharacterState.Hurt);
            animator.SetBool("Get Hurt", true);
        }
        return true;
    }

    IEnumerator Gameover()
    {
        // Hides the main UI, then waits 5 seconds of scaled time before GameManager ends the game.
        UIManager.getInstance().ShowMainUI(false, 1.0f);
        yield return new WaitForSeconds(5);
        GameManager.getInstance().GameOver();
    }

    void ResetALLTrigger()
    {
        // Clears pending skill triggers so a queued cast does not fire later; the Ultra triggers
        // are left set.
        animator.ResetTrigger("Lightning");
        animator.ResetTrigger("Fire Ball");
        animator.ResetTrigger("Lava Ball");
        animator.ResetTrigger("Ice Tornado");
        animator.ResetTrigger("Flash");
        animator.ResetTrigger("Ice Giant Dash");
    }

    public void StartInvincible()
    {
        StartCoroutine(Invincible());
    }

    IEnumerator Invincible()
    {
        // Clears the hurt animation flag and blocks damage for 0.517 seconds of scaled time.
        animator.SetBool("Get Hurt", false);
        invincible = true;
        yield return new WaitForSeconds(0.517f);
        invincible = false;
    }

    public void Twinkling()
    {
        sprite.GetComponent<SpriteTwinkling>().StartTwinkling();
    }

    IEnumerator Dash(Vector2 dashDir)
    {
        myAudio.PlayOneShot(dashAudioClip);

        // The force is applied once; the dash flag then blocks new dashes, and Move's idle start,
        // for dashTime seconds.
        mBody.AddForce(dashDir);
        dash = true;
        yield return new WaitForSeconds(dashTime);
        dash = false;
    }

    void RecoveryMP()
    {
        // Each element regains recoveryMP per second. The selected element waits until
        // recoveryTime seconds have passed since lastAttackTime; the other two always regenerate.
        // Example: with recoveryMP 10, recoveryTime 2, fire selected and a cast at t = 5, fire
        // stays put until t passes 7 while ice and lightning gain 10 per second. Called from
        // FixedUpdate, where Time.deltaTime is the fixed step.
        if (skillType == Magink.SkillType.fire)
        {
            if (Time.time - lastAttackTime > recoveryTime)
            {
                fireMP += Time.deltaTime * recoveryMP;
            }
        }
        else
        {
            fireMP += Time.deltaTime * recoveryMP;
        }
        if (skillType == Magink.SkillType.ice)
        {
            if (Time.time - lastAttackTime > recoveryTime)
            {
                iceMP += Time.deltaTime * recoveryMP;
            }
        }
        else
        {
            iceMP += Time.deltaTime * recoveryMP;
        }
        if (skillType == Magink.SkillType.lightning)
        {
            if (Time.time - lastAttackTime > recoveryTime)
            {
                lightningMP += Time.deltaTime * recoveryMP;
            }
        }
        else
        {
            lightningMP += Time.deltaTime * recoveryMP;
        }

        // Pools are capped at maxMP after regeneration; only the upper bound is clamped here.
        iceMP = iceMP > maxMP ? maxMP : iceMP;
        fireMP = fireMP > maxMP ? maxMP : fireMP;
        lightningMP = lightningMP > maxMP ? maxMP : lightningMP;
    }

    public void InitializeAll()
    {
        // Undoes death as well: besides what InitializeOnlyBasicValue restores, it clears active
        // areas, returns to Idle, leaves the water area, clears the death animation and re-enables
        // the collider.
        hp = maxHP;
        lightningMP = fireMP = iceMP = maxMP;
        if (iceShielding != null)
        {
            iceShielding.GetComponentInChildren<IceShield>().BreakShield();
        }
        fFireMpCantUseTime = 0;
        fIceMpCantUseTime = 0;
        fLightningMpCantUseTime = 0;
        lightningUltraCountDown = 0;
        iceUltraCountDown = 0;
        EndUltraSkill();
        EndSuperArmour();
        SetMoveSpeed(2.5f);
        activeAreas.Clear();
        ultra = false;
        SetPlayerState(Magink.CharacterState.Idle);
        GameManager.getInstance().isPlayerInWaterArea = false;
        animator.SetBool("Die", false);
        GetComponent<BoxCollider2D>().enabled = true;
    }

    public void InitializeOnlyBasicValue()
    {
        // Refills HP and MP and ends ultras, cooldowns and super armour, but leaves the player
        // state, the active areas and the collider as they are.
        hp = maxHP;
        lightningMP = fireMP = iceMP = maxMP;
        if (iceShielding != null)
        {
            iceShielding.GetComponentInChildren<IceShield>().BreakShield();
        }
        fFireMpCantUseTime = 0;
        fIceMpCantUseTime = 0;
        fLightningMpCantUseTime = 0;
        lightningUltraCountDown = 0;
        iceUltraCountDown = 0;
        ultra = false;
        EndUltraSkill();
        EndSuperArmour();
        SetMoveSpeed(2.5f);
    }
}
