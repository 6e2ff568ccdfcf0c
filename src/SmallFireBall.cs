/*
 * Moves a projectile straight along the direction of its z rotation, fixed once in Start, until it
 * hits something or lifeTime expires. isAttackEnemy picks whether hits go through AttackEnemy or
 * AttackPlayer; a successful hit plays the explosion sound and animation and stops the projectile.
 */
using UnityEngine;

public class SmallFireBall : MonoBehaviour
{
    public float moveSpeed, lifeTime;

    private Vector2 moveDir;

    private Rigidbody2D mBody;
    private Animator animator;
    private AttackEnemy attackEnemy;
    private AttackPlayer attackPlayer;

    [SerializeField]
    private AudioSource mAudio;

    [SerializeField]
    private bool isAttackEnemy = false;

    void Start()
    {
        mBody = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        // Converts the z angle to a unit vector: z of 90 degrees gives (0, 1), straight up.
        moveDir = new Vector2(Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad));

        if (isAttackEnemy)
        {
            attackEnemy = GetComponent<AttackEnemy>();
            // Knockback on enemies is pushed along the flight direction.
            attackEnemy.SetKBDirection(moveDir);
        }
        else
        {
            attackPlayer = GetComponent<AttackPlayer>();
        }

        Destroy(gameObject, lifeTime);
    }

    void FixedUpdate()
    {
        // Velocity is rewritten every physics step, so Explode setting moveSpeed to 0 halts the
        // ball at the next step.
        mBody.velocity = moveDir * moveSpeed;
    }

    private void Explode()
    {
        mAudio.Play();
        animator.SetTrigger("Explode");
        moveSpeed = 0;
    }

    public void KillSelf()
    {
        GetComponentInChildren<SpriteRenderer>().enabled = false;
        Destroy(gameObject, 0.6f);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (isAttackEnemy)
        {
            if(attackEnemy.Attack(other, Magink.SkillType.fire))
            {
                Explode();
            }
        }
        else
        {
            if(attackPlayer.Attack(other))
            {
                Explode();
            }
        }
    }
}
