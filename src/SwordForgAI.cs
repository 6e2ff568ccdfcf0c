/*
 * Drives a frog enemy that hops around the player in 2D. Update fires the "attack" animator
 * trigger when the player is within attackDistance, then keeps the sprite facing the player while
 * hp is above zero. Attack lunges at the player and starts a cooldown that restores attackable
 * after attackGap. Jump zigzags toward the player while attackable and hops away otherwise.
 * Touching a "Player"-tagged collider deals the hit through the child AttackPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SwordForgAI : MonoBehaviour
{
    GameObject player;
    Animator animator;
    AudioSource[] audios;
    EnemyController enemyController;

    public float attackGap;
    bool attackable = true;

    public float attackDistance;

    public float damage;

    public float jumpDistance, jumptime;

    public Ease ease;

    bool right = true;

    Vector3 jumpDir = new Vector3(1, 0, 0);

    public AudioClip[] frogJumpClips;

    Vector3 skillDir;
    Vector3 skillPos;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player");
        animator = GetComponent<Animator>();
        // The damage value is copied once here, so later changes to damage do not reach
        // AttackPlayer.
        GetComponentInChildren<AttackPlayer>().damage = damage;
        audios = GetComponents<AudioSource>();
        enemyController = GetComponent<EnemyController>();
    }

    // Update is called once per frame
    void Update()
    {
        float dis = Vector3.Distance(player.transform.position, transform.position);
        // Once cleared here, attackable is only restored by the IEAttackable coroutine that Attack
        // starts.
        if (attackable && dis <= attackDistance)
        {
            attackable = false;
            animator.SetTrigger("attack");
        }
        if (GetComponent<EnemyController>().hp > 0)
        {
            // Zero offset counts as right, so a player directly above or below leaves scale at 1.
            if ((player.transform.position - transform.position).x >= 0)
            {
                transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                transform.localScale = new Vector3(-1, 1, 1);
            }
        }
    }

    void Jump()
    {
        if (attackable)
        {
            jumpDir = Vector3.Normalize(player.transform.position - transform.position);
            if (right)
            {
                // Rotates the unit direction 45 degrees clockwise and scales it by about 0.707,
                // e.g. (1,0) becomes (0.5,-0.5).
                jumpDir = new Vector3((0.5f * jumpDir.y + 0.5f * jumpDir.x), 0.5f * -jumpDir.x + 0.5f * jumpDir.y, 0);
            }
            else
            {
                // Mirror case rotating counterclockwise, e.g. (1,0) becomes (0.5,0.5).
                jumpDir = new Vector3((0.5f * -jumpDir.y + 0.5f * jumpDir.x), 0.5f * jumpDir.x + 0.5f * jumpDir.y, 0);
            }

            // Alternating sides makes successive jumps zigzag toward the player.
            right = !right;
            // SetRelative treats the target as an offset from the current position, not a world
            // point.
            GetComponent<Rigidbody2D>().DOMove(jumpDistance* jumpDir, jumptime).SetEase(ease).SetRelative();
        }
        else
        {
            // During cooldown the frog hops straight away from the player by the full
            // jumpDistance.
            jumpDir = Vector3.Normalize(transform.position - player.transform.position);
            GetComponent<Rigidbody2D>().DOMove(jumpDistance * jumpDir, jumptime).SetEase(ease).SetRelative();
        }
        PlayFrogJumpAudio(0);
    }

    void Attack()
    {
        PlayFrogAudio();
        PlayFrogJumpAudio(0);
        StartCoroutine(IEAttackable(attackGap));
        jumpDir = Vector3.Normalize(player.transform.position - transform.position);
        GetComponent<Rigidbody2D>().DOMove(jumpDistance * jumpDir, jumptime).SetEase(ease).SetRelative();
    }

    IEnumerator IEAttackable(float time)
    {
        yield return new WaitForSeconds(time);
        attackable = true;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            GetComponentInChildren<AttackPlayer>().kbDir = Vector3.Normalize(other.transform.position - transform.position);
            GetComponentInChildren<AttackPlayer>().Attack(other);
        }
    }

    public void PlayFrogAudio()
    {
        audios[0].Play();
    }

    public void PlayFrogAttackAudio()
    {
        audios[1].Play();
    }

    public void PlayFrogJumpAudio(int i)
    {
        // Expects at least three AudioSource components, with index 2 used for jump sounds.
        audios[2].clip = frogJumpClips[i];
        audios[2].Play();
    }

    public void Disappear()
    {
        enemyController.state = Magink.CharacterState.Disappear;
    }

    public void Death()
    {
        enemyController.state = Magink.CharacterState.Death;
    }
}
