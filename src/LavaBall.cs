/*
 * Charged fire projectile. While the player holds the charge it grows toward a target scale and
 * loops its charging sound; once spelled it flies in a set direction, with damage derived from its
 * size. On touching an enemy or boss it either passes through a target it can kill outright, or it
 * stops and explodes.
 */
using UnityEngine;

public class LavaBall : MonoBehaviour
{
    //判斷狀態用的變數們OAO
    public bool isExplosion;
    public bool isCharging;
    public Vector2 dir;
    public GameObject lavaBallSprite;

    [SerializeField]
    private Animator animator;
    [SerializeField]
    private Rigidbody2D mBody;
    public float moveSpeed;
    public float lifeTime;
    public float maxDamage;

    private float currentScale;
    private float targetScale;

    public float kbPower;
    public float kbTime;
    public Vector2 kbDir;

    private float damage;

    public float shakeTime;
    public float explodeShakePower;
    public float throughShakePower;

    [SerializeField]
    private AttackEnemy attackEnemy;

    // Audio。
    [SerializeField]
    private AudioClip chargingClip;
    [SerializeField]
    private AudioClip explosionClip;
    private AudioSource myAudioSource;
    // Start is called before the first frame update
    void Start()
    {
        isExplosion = false;
        dir = Vector2.zero;
        isCharging = true;
        myAudioSource = GetComponent<AudioSource>();
        myAudioSource.clip = chargingClip;
    }

    // FixedUpdate is called 50 times per second!!!
    void FixedUpdate()
    {
        // Charging ends without a spell once the player no longer holds this charge: the ball
        // shrinks toward zero, goes silent and invisible, and is destroyed 1.1 s later.
        if (PlayerController.getInstance().chargingLavaBall == null && isCharging)
        {
            //強制跳出isCharging狀態並且爆炸。
            SetLavaBallScale(0f);
            KillSelf();
            // Leaves the charging state, so this runs once and the charging sound stays off.
            isCharging = false;
        }
        this.currentScale = this.transform.localScale.x;
        if (!isCharging)
        {
            // Velocity is applied only after charging, so this script does not move a charging
            // ball.
            mBody.velocity = dir * moveSpeed;
        }

        if(isCharging && !myAudioSource.isPlaying)
        {
            myAudioSource.Play();
        }

        if (this.currentScale != this.targetScale)
        {
            // Each step covers 40% of the remaining gap: scale 1 heading to 0 goes 0.6, 0.36,
            // 0.216.
            currentScale = Mathf.Lerp(currentScale, this.targetScale, 0.4f);
            this.transform.localScale = new Vector3(currentScale, currentScale, currentScale);
        }
    }

    /// <summary>
    /// 決定熔岩球的方向。
    /// </summary>
    /// <param name="targetDir">方向向量。</param>
    public void SetDirection(Vector3 targetDir)
    {
        dir.x = targetDir.x;
        dir.y = targetDir.y;
        kbDir = dir;

        //設置debug方向
        float dot = Vector3.Angle(Vector3.right, dir);
        if (dir.y < 0)
        {
            dot = 360 - dot;
        }
        // The rotation is set absolutely, so repeated calls don't accumulate; (1, -1) gives 315
        // degrees.
        this.lavaBallSprite.transform.rotation = Quaternion.AngleAxis(dot, Vector3.forward);
    }

    public void SpellLavaBall(Vector3 targetDir)
    {
        this.isCharging = false;
        animator.SetTrigger("Spell Lava Ball");
        SetDirection(targetDir);
        // Uses the scale reached at release, rounded up: scale 0.35 with maxDamage 20 gives 7.
        damage = transform.localScale.x * maxDamage;
        damage = Mathf.CeilToInt(damage);
        GameObject.Destroy(this.gameObject, lifeTime);
    }
    
    public void SetLavaBallScale(float scale)
    {
        this.targetScale = scale;
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy" || other.tag == "Boss")
        {
            // A target whose HP is at or below this damage is hit as the ball passes through, with
            // the lighter through-shake, and the ball keeps flying.
            if (other.GetComponentInParent<EnemyController>().hp <= damage)
            {
                attackEnemy.SetDamage(damage);
                attackEnemy.SetCameraShakeRef(shakeTime, throughShakePower);
                attackEnemy.Attack(other, Magink.SkillType.fire);
            }
            else
            {
                if (isExplosion)
                {
                    attackEnemy.SetDamage(damage + 10);
                    attackEnemy.SetKBDirection(other.transform.position - this.transform.position);
                    attackEnemy.SetCameraShakeRef(shakeTime, explodeShakePower);
                    attackEnemy.Attack(other, Magink.SkillType.fire);
                }
                else
                {
                    // The enemy that starts the explosion takes no damage in this call; only
                    // targets that enter while isExplosion is set take damage + 10, with knockback
                    // away from the ball.
                    StartExplode();
                }
            }
            

        }
    }

    public void StartExplode()
    {
        // Zero speed makes the next FixedUpdate stop the ball.
        this.moveSpeed = 0;
        animator.SetTrigger("Explode");
        isExplosion = true;
    }

    public void KillSelf()
    {
        myAudioSource.Stop();
        this.GetComponentInChildren<SpriteRenderer>().enabled = false;
        GameObject.Destroy(this.gameObject, 1.1f);
    }

    private void PlayExplosionClip()
    {
        myAudioSource.PlayOneShot(explosionClip);
    }
}
