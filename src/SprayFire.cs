/*
 * A fire shot that flies along its own right axis at moveSpeed until it hits, then stops and plays
 * its explode animation and sound. It is destroyed after lifeTime at the latest, and its public
 * values are set on the prefab by the spawner.
 */
using DG.Tweening;
using System;
using System.Linq.Expressions;
using UnityEngine;

public class SprayFire : MonoBehaviour
{
    [HideInInspector]
    public float damage;
    [HideInInspector]
    public float moveSpeed;
    [HideInInspector]
    public float lifeTime;
    [HideInInspector]
    public float shakeTime;
    [HideInInspector]
    public float shakePower;

    private Animator animator;
    private bool movable = true;
    private AudioSource mAudio;

    private AttackPlayer attackplayer;

    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, lifeTime);

        attackplayer = GetComponent<AttackPlayer>();
        attackplayer.damage = damage;
        // Knockback points along the flight direction, taken from the spawn rotation.
        attackplayer.kbDir = new Vector2(Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad));
        animator = GetComponent<Animator>();
        // Integer Random.Range excludes the maximum, so the state is 0 to 3, and the child sprite
        // gets a whole-degree spin from 0 to 359.
        animator.SetInteger("state", UnityEngine.Random.Range(0, 4));
        GetComponentInChildren<SpriteRenderer>().transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));
        mAudio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (movable)
        {
            // Translate works in local space, so the shot moves along its rotated right axis.
            transform.Translate(Vector3.right * Time.deltaTime * moveSpeed);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Movement stops when Attack reports a hit; otherwise the shot flies on.
        if (attackplayer.Attack(other))
        {
            Collider();
        }
    }

    void Collider()
    {
        movable = false;
        animator.SetBool("Explode", true);
        mAudio.Play();
    }

    public void Killself()
    {
        Destroy(gameObject);
    }

    public void CallTwinkling()
    {
        GetComponentInChildren<SpriteTwinkling>().StartTwinkling();
    }

    public void ShakeCamera1()
    {
        CameraController.getInstance().Shake(shakeTime, shakePower);
    }
}
