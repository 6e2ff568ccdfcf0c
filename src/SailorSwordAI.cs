/*
 * A melee enemy that uses AStar to path straight to the player. It slashes when a repeating
 * raycast finds something within attackDistance in the player's direction. IEMovable reruns every
 * rayRate seconds and sets movable. Update uses that, together with the attack cooldown, to pick
 * attack, move or idle after checking the EnemyController state. AttackTarget stores the slash
 * angle in rotz, and SlashAttack spawns the slash prefab at that angle. Death asks the level
 * manager, once, to respawn this enemy type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Magink;

public class SailorSwordAI : MonoBehaviour
{
    public bool active;

    public float moveSpeed;
    public float attackDistance;
    public float attackGap;
    public float rayRate;

    public classSlash slash;

    public AudioClip[] walkClips;

    bool movable = true;
    bool attackable = true;
    bool death = false;

    float rotz;

    CharacterState state;

    GameObject objPlayer;
    GameObject objSlash;

    SpriteRenderer sprite;
    SpriteRenderer slashSprite;

    Rigidbody2D rb;
    /// <summary>
    /// As a mask, 256 is 1 &lt;&lt; 8, so the raycast tests layer 8 alone.
    /// </summary>
    LayerMask layerMask = 256;

    EnemyController enemyController;
    AStar astar;
    AudioSource[] audios;

    void Start()
    {
        SetSlash();

        objPlayer = PlayerController.getInstance().gameObject;

        sprite = GetComponentInChildren<SpriteRenderer>();
        enemyController = GetComponent<EnemyController>();
        rb = GetComponent<Rigidbody2D>();
        // Starts the repeating range check, which does nothing until active is true.
        StartCoroutine(IEMovable(rayRate));

        astar = GetComponent<AStar>();
        astar.SetTarget(objPlayer);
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

        else if(movable == false && attackable == true)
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
            manager.StartCoroutine(manager.IERespawn(5.0f, "SailorSword"));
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

        rb.velocity = Vector3.Normalize(vecTarget - transform.position) * moveSpeed;
    }

    void AttackTarget(GameObject objTarget)
    {
        enemyController.state = CharacterState.Attack;

        rb.velocity = Vector3.zero;
        // The cooldown starts when aiming; attackable stays false for attackGap seconds.
        StartCoroutine(IEAttackable(attackGap));

        Vector2 vector = objTarget.transform.position - transform.position;
        // The angle to the player when aiming. A player at (-1, -1) relative to the sword gives
        // -135 degrees, which SlashAttack uses as the slash rotation.
        rotz = Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg;

        if (Vector3.Normalize(objTarget.transform.position - transform.position).x > 0)
        {
            sprite.flipX = false;
        }

        else if (Vector3.Normalize(objTarget.transform.position - transform.position).x < 0)
        {
            sprite.flipX = true;
        }
    }

    void SlashAttack()
    {
        // Uses the rotz from the last AttackTarget, so it has to come after that call.
        Instantiate(objSlash, transform.position, Quaternion.Euler(0, 0, rotz));
    }

    void SetSlash()
    {
        objSlash = Resources.Load<GameObject>("Prefab/Level1/Enemy/Mask1/SailorSlash");

        // The damage is written onto the loaded prefab asset, so every slash spawned from it
        // afterwards carries this value.
        objSlash.GetComponent<SlashController>().damage = slash.damage;
    }

    public void Twinkling()
    {
        // Needs a SpriteTwinkling component on the same object as the child sprite.
        sprite.GetComponent<SpriteTwinkling>().StartTwinkling();
    }

    IEnumerator IEAttackable(float time)
    {
        attackable = false;
        yield return new WaitForSeconds(time);
        attackable = true;
    }

    IEnumerator IEMovable(float time)
    {
        if (active)
        {
            Vector2 rayTarget = objPlayer.transform.position - transform.position;
            // Any collider on the masked layer within attackDistance in the player's direction
            // stops movement and allows attacks. If nothing is hit, the sword keeps walking.
            if(Physics2D.Raycast(transform.position, rayTarget, attackDistance, layerMask.value).collider == null)
            {
                movable = true;
            }

            else
            {
                movable = false;
            }
        }

        // Starting a new coroutine after each wait keeps the check repeating every rayRate seconds
        // until the object is destroyed or deactivated.
        yield return new WaitForSeconds(time);
        StartCoroutine(IEMovable(time));
    }

    public void PlayWalkAudio()
    {
        audios[0].clip = walkClips[Random.Range(0, 2)];

        audios[0].Play();
    }

    public void PlaySwordAudio()
    {
        audios[1].Play();
    }
}

/// <summary>
/// Slash damage, written onto the slash prefab by SetSlash.
/// </summary>
[System.Serializable]
public class classSlash
{
    public float damage;
}
