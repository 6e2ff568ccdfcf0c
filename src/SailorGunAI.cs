/*
 * A ranged enemy that uses AStar to path towards the defense line and stops half a second after
 * entering it. From there it fires at the player whenever the gunner is on screen and its cooldown
 * has passed. Each Update reads the state from EnemyController. Death asks for a respawn once,
 * Hurt and Disappear pause the logic, and otherwise it picks attack, move or idle. AttackTarget
 * only stores the aim point and starts the cooldown. StartAttack spawns the bullet towards that
 * stored point and writes this gunner's bullet settings onto it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Magink;

public class SailorGunAI : MonoBehaviour
{
    public bool active;
    public float moveSpeed;
    public float followDistance;
    public float attackGap;
    public classBullet bullet;

    public AudioClip[] walkClips;

    /// <summary>
    /// Stays true until half a second inside the defense line, and becomes true again on leaving
    /// it.
    /// </summary>
    bool movable = true;
    bool attackable = true;
    bool death = false;

    CharacterState state;

    GameObject objPlayer;
    GameObject objBullet;
    GameObject objDefenseLine;

    SpriteRenderer sprite;

    Vector3 vecTarget;

    EnemyController enemyController;
    AStar astar;
    AudioSource[] audios;

    Rigidbody2D rb;

    void Start()
    {
        objPlayer = GameObject.Find("Player");

        SetBullet();

        objDefenseLine = GameObject.FindWithTag("Defense Line");
        sprite = GetComponentInChildren<SpriteRenderer>();
        enemyController = GetComponent<EnemyController>();
        rb = GetComponent<Rigidbody2D>();

        astar = GetComponent<AStar>();
        astar.SetTarget(objDefenseLine);

        audios = GetComponents<AudioSource>();
    }

    void Update()
    {
        state = enemyController.state;

        if (state == CharacterState.Death)
        {
            Death();
        }

        else if (state == CharacterState.Hurt || state == CharacterState.Disappear)
        {

        }

        else if (active == false)
        {
            Idle();
        }

        else
        {
            Vector3 screenPos = Camera.main.WorldToViewportPoint(transform.position);

            // An attack needs the gunner parked at the line, off cooldown, and inside the
            // viewport. Viewport values outside 0 to 1 mean the gunner is off screen.
            if (movable == false && attackable == true && screenPos.x >= 0f && screenPos.x <= 1f && screenPos.y >= 0f && screenPos.y <= 1f)
            {
                AttackTarget(objPlayer);
            }

            else if (state != CharacterState.Attack && movable == true)
            {
                MoveTarget(astar.GetNextPos(), moveSpeed);
            }

            else if (state != CharacterState.Attack)
            {
                Idle();
            }
        }

    }

    public void StartActive()
    {
        active = true;
    }

    void Idle()
    {
        // Leaves Death and Disappear in place, so idling never overrides them.
        if (state != CharacterState.Death && state != CharacterState.Disappear)
        {
            enemyController.state = CharacterState.Idle;
        }

        rb.velocity = Vector3.zero;
    }

    void Death()
    {
        if (death == false)
        {
            // The flag makes the respawn request run once, even though Update calls Death every
            // frame while in that state.
            death = true;
            // The manager runs the respawn request, so it outlives this body's KillSelf.
            Level1Manager manager = GameObject.Find("Level1Manager").GetComponent<Level1Manager>();
            manager.StartCoroutine(manager.IERespawn(5.0f, "SailorGun"));
            // Disabling the AStar component stops its per-frame updates on the dead body.
            astar.enabled = false;
        }
    }

    public void Disappear()
    {
        enemyController.state = CharacterState.Disappear;
    }

    //讓animation知道要結束了
    void KillSelf()
    {
        astar.Killself();
        Destroy(gameObject);
    }

    void MoveTarget(Vector3 vecTarget, float moveSpeed)
    {
        enemyController.state = CharacterState.Move;

        // The sprite flips only on a nonzero horizontal direction, so moving straight up or down
        // keeps the last facing.
        if (Vector3.Normalize(vecTarget - transform.position).x > 0)
        {
            sprite.flipX = false;
        }

        else if (Vector3.Normalize(vecTarget - transform.position).x < 0)
        {
            sprite.flipX = true;
        }

        // Normalizing keeps the speed constant. Vector3.Normalize returns zero for a near-zero
        // vector, so standing on the point gives no movement.
        rb.velocity = Vector3.Normalize(vecTarget - transform.position) * moveSpeed;

        return;
    }

    void AttackTarget(GameObject objTarget)
    {
        enemyController.state = CharacterState.Attack;

        GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        // The cooldown starts when aiming, not when the bullet leaves. attackable stays false for
        // attackGap seconds.
        StartCoroutine(IEAttackable(attackGap));
       
        // Stored for StartAttack, so the shot goes to where the player stood when aiming, not
        // where they are when it fires.
        this.vecTarget = objTarget.transform.position;


        // Using >= 0 makes the gunner face right when the target is straight above or below.
        if (Vector3.Normalize(vecTarget - transform.position).x >= 0)
        {
            sprite.flipX = false;
        }

        else if (Vector3.Normalize(vecTarget - transform.position).x < 0)
        {
            sprite.flipX = true;
        }
    }

    void StartAttack()
    {
        // The muzzle sits 0.5 to the right and 0.2 up, mirrored when the sprite is flipped. For
        // example, a flipped gunner at (2, 0) fires from (1.5, 0.2).
        Vector3 offset = new Vector3(0.5f, 0.2f, 0);
        if (sprite.flipX)
        {
            offset.x = -offset.x;
        }

        Vector3 posBullet = offset + transform.position;
        Vector3 vector = vecTarget - posBullet;
        // Atan2 gives the angle from the muzzle to the stored target; a target straight above
        // gives 90 degrees. BulletController turns this rotation into both its travel and
        // knockback direction.
        float rotz = Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg;

        // Each bullet takes this gunner's values; the shared prefab stays as it is.
        BulletController controller = Instantiate(objBullet, posBullet, Quaternion.Euler(0, 0, rotz)).GetComponent<BulletController>();
        controller.damage = bullet.damage;
        controller.moveSpeed = bullet.moveSpeed;
        controller.lifeTime = bullet.lifeTime;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Defense Line")
        {
            // Parking waits half a second, so the gunner walks a little way into the line first.
            StartCoroutine(KeepMove(0.5f));
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Defense Line")
        {
            // Movement resumes at once on leaving the line. A KeepMove still waiting can set
            // movable to false again afterwards.
            movable = true;
        }
    }

    IEnumerator KeepMove(float time)
    {
        yield return new WaitForSeconds(time);
        movable = false;
    }

    IEnumerator IEAttackable(float time)
    {
        attackable = false;
        yield return new WaitForSeconds(time);
        attackable = true;
    }

    public void PlayWalkAudio()
    {
        // The integer Range(0, 2) picks index 0 or 1, so walkClips needs at least two clips.
        audios[0].clip = walkClips[Random.Range(0, 2)];

        audios[0].Play();
    }

    public void PlayGunAudio()
    {
        // Source 1 holds the gun sound and source 0 the walking clips.
        audios[1].Play();
    }

    void SetBullet()
    {
        // StartAttack writes the values onto each bullet made from this prefab.
        objBullet = Resources.Load<GameObject>("Prefab/Level1/Enemy/Mask1/SailorBullet");
    }
}

/// <summary>
/// Per-gunner bullet settings that StartAttack copies onto each bullet it spawns.
/// </summary>
[System.Serializable]
public class classBullet
{
    public float damage;
    public float moveSpeed;
    public float lifeTime;
}
