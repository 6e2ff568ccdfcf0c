/*
 * A thrown blade with three modes that Update checks each frame: following a target at a fixed
 * offset, turning toward the player, and flying along its right axis at speed. Attack switches to
 * flight, plays weaponClip and resets the knockback. A hit destroys the blade, and it is removed
 * after ten seconds regardless.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    [HideInInspector]
    public float speed;
    [HideInInspector]
    public float damage;
    public AudioClip weaponClip;

    private bool rotation, attack, followTarget;
    private Vector3 dir;
    private float rotz;
    private Vector3 followOffset;

    private GameObject objTarget;
    private GameObject objPlayer;
    private Animator animator;
    private AudioSource mAudio;

    private AttackPlayer attackPlayer;

    // Start is called before the first frame update
    void Start()
    {
        attackPlayer = GetComponent<AttackPlayer>();
        // Damage comes from the prefab value that the owner set before instantiating.
        attackPlayer.damage = damage;
        attackPlayer.kbDir = new Vector2(Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad));

        objPlayer = GameObject.Find("Player");
        animator = GetComponent<Animator>();
        animator.SetInteger("state", UnityEngine.Random.Range(0, 4));
        GetComponent<TrailRenderer>().sortingLayerName = "Skill";
        Destroy(gameObject, 10.0f);
        mAudio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (rotation)
        {
            dir = objPlayer.transform.position - transform.position;
            rotz = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            // Closes 10% of the remaining turn each frame, so the turn rate depends on the frame
            // rate.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, rotz), 0.1f);
        }

        if (followTarget)
        {
            // Sets the position outright each frame, holding the blade in place until Attack
            // clears the flag.
            transform.position = objTarget.transform.position + followOffset;
        }
        if (attack)
        {
            transform.Translate(Vector3.right * Time.deltaTime * speed);
        }
    }

    public void Attack()
    {
        mAudio.clip = weaponClip;
        mAudio.Play();
        rotation = false;
        followTarget = false;
        attack = true;
        // Knockback follows the direction of flight.
        attackPlayer.kbDir = new Vector2(Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad));
    }

    public void FollowTarget(GameObject target, Vector3 offset)
    {
        objTarget = target;
        followOffset = offset;
        followTarget = true;
    }

    public void StartRotation()
    {
        rotation = true;
    }

    void KillSelf()
    {
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // A hit that Attack reports destroys the blade at once.
        if(attackPlayer.Attack(other))
        {
            KillSelf();
        }
    }
}
