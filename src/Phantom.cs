/*
 * Drives a boss that first floats as a phantom pinned to a scene marker, facing the player and
 * firing its Attack trigger every attackGap seconds. Once its EnemyController reports death, it
 * turns into a sword form. Phantom-form skills run as coroutine chains: four Weapon instances
 * spawn around it and later launch one by one, and a SpawnGroundSword object is instantiated aimed
 * at the player. Each step writes the skill value that Update passes to the animator every frame.
 * In sword form, WaveSword must run before StartMove, since it sets the direction StartMove uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Phantom : MonoBehaviour
{
    public float moveSpeed;
    public bool whitePhantom;
    public classWeapon weapon;
    public float attackGap;
    public classGroundSword groundSword;
    public classSword sword;
    public bool active;

    private bool attackable = true;
    private bool swordAttack;
    private bool phantom = true;
    private int skill;
    private Vector3 dir;
    private Transform posPoint;
    private Vector3 phantomOffset;
    /// <summary>
    /// Spawn slots relative to the body, from left to right in an arc; the index matches the
    /// weapons array and the spawn count 0..3.
    /// </summary>
    private Vector3[] weaponOffset = new Vector3[4];
    private GameObject objPlayer;
    private GameObject objWeapon;
    private GameObject objGroundSword;
    private GameObject[] weapons = new GameObject[4];
    private EnemyController enemyController;
    private Animator animator;
    private SpriteRenderer[] sprite;
    private Transform mCollider;
    private AudioSource mAudio;

    private AttackPlayer attackPlayer;
    private Rigidbody2D rb;

    // Start is called before the first frame update
    void Start()
    {
        weaponOffset[0] = new Vector3(-0.75f, 0.5f, 0);
        weaponOffset[1] = new Vector3(-0.25f, 1.0f, 0);
        weaponOffset[2] = new Vector3(0.25f, 1.0f, 0);
        weaponOffset[3] = new Vector3(0.75f, 0.5f, 0);

        sprite = GetComponentsInChildren<SpriteRenderer>();
        // Needs at least two SpriteRenderers under this object; the offset from the root to the
        // second one lets Update place that sprite, not the root, on the marker.
        phantomOffset = sprite[1].transform.position - transform.position;

        // The starting skill differs: 0 for white and 2 for black, and Update pushes it into the
        // animator.
        if (whitePhantom)
        {
            skill = 0;
            posPoint = GameObject.Find("WhitePoint").transform;
            objWeapon = Resources.Load<GameObject>("Prefab/Level1/Enemy/Mask3/WhiteWeapon");
        }
        else
        {
            skill = 2;
            posPoint = GameObject.Find("BlackPoint").transform;
            objWeapon = Resources.Load<GameObject>("Prefab/Level1/Enemy/Mask3/BlackWeapon");
        }
        objPlayer = PlayerController.getInstance().gameObject;
        // Both setters write onto prefab assets loaded from Resources, so objWeapon must be loaded
        // first, and every instance made afterwards carries these values.
        SetWeapon();
        SetGroundSword();

        enemyController = GetComponent<EnemyController>();
        animator = GetComponent<Animator>();
        mCollider = transform.GetChild(2);
        mAudio = GetComponent<AudioSource>();

        attackPlayer = GetComponent<AttackPlayer>();
        rb = GetComponent<Rigidbody2D>();
    }

    void SetWeapon()
    {
        Weapon weapon = objWeapon.GetComponent<Weapon>();
        weapon.damage = this.weapon.damage;
        weapon.speed = this.weapon.speed;
    }

    void SetGroundSword()
    {
        objGroundSword = Resources.Load<GameObject>("Prefab/Level1/Enemy/Mask3/SpawnGroundSword");
        SpawnGroundSword groundsword = objGroundSword.GetComponent<SpawnGroundSword>();
        groundsword.damage = this.groundSword.damage;
        groundsword.spawnGap = this.groundSword.spawnGap;
        groundsword.distance = this.groundSword.distance;
    }

    // Update is called once per frame
    void Update()
    {
        if (!active)
        {
            return;
        }
        // ChangeToSword clears phantom and sets the state to Idle, so this branch runs once.
        if (phantom && enemyController.state == Magink.CharacterState.Death)
        {
            Death();
        }
        else if (phantom)
        {
            // Keeps sprite[1] on posPoint: with an offset of (1,1) and the marker at (5,3), the
            // root goes to (4,2).
            transform.position = posPoint.position - phantomOffset;

            // With the player to the left, the sprites stay unflipped and the collider unmirrored;
            // with the player to the right or straight above, both are flipped.
            if(Vector3.Normalize(objPlayer.transform.position - transform.position).x < 0)
            {
                sprite[0].flipX = false;
                sprite[1].flipX = false;
                mCollider.localScale = new Vector3(1, 1, 1);
            }
            else if(Vector3.Normalize(objPlayer.transform.position - transform.position).x >= 0)
            {
                sprite[0].flipX = true;
                sprite[1].flipX = true;
                mCollider.localScale = new Vector3(-1, 1, 1);
            }

            // The trigger is gated by attackable, which is cleared here and restored only by
            // IEAttackable after attackGap, so with an attackGap of 3 the trigger fires at most
            // once every 3 seconds.
            if (attackable)
            {
                attackable = false;
                animator.SetTrigger("Attack");
                StartCoroutine(IEAttackable(attackGap));
            }
        }
        else if (enemyController.state == Magink.CharacterState.Death)
        {

        }
        // Runs in both forms once active, so skill changes made by coroutines reach the animator
        // on the next frame.
        animator.SetInteger("skill", skill);
    }

    void Active()
    {
        active = true;
    }

    void SpawnWeapon()
    {
        StartCoroutine(IESpawnWeapon(0,0));
    }

    /// <summary>
    /// Spawns weapon number count, then schedules the next one after weapon.spawnTime. With a
    /// spawnTime of 0.2, the weapons appear at 0, 0.2, 0.4 and 0.6 s, and skill becomes 1 at 1.1 s.
    /// </summary>
    IEnumerator IESpawnWeapon(float time, int count)
    {
        yield return new WaitForSeconds(time);

        // Each weapon is rotated 90 degrees on z and told to hold its slot offset from this object
        // until it is launched.
        weapons[count] = Instantiate(objWeapon, transform.position + weaponOffset[count], Quaternion.Euler(0, 0, 90));
        weapons[count].GetComponent<Weapon>().FollowTarget(gameObject, weaponOffset[count]);
        
        // The count < 3 guard keeps the index within the four slots; ++count passes on the next
        // index.
        if (count < 3)
        {
            StartCoroutine(IESpawnWeapon(weapon.spawnTime, ++count));
        }
        else
        {
            StartCoroutine(IEWeaponIdle(0.5f));
        }
    }

    void WeaponAttack()
    {
        StartCoroutine(IEWeaponAttack(0, 0));
    }

    /// <summary>
    /// Launches the stored weapons in slot order, attackTime apart, and skips any that were already
    /// destroyed; after slot 3, the skill goes to 2.
    /// </summary>
    IEnumerator IEWeaponAttack(float time, int count)
    {
        yield return new WaitForSeconds(time);

        if(weapons[count] != null)
        {
            weapons[count].GetComponent<Weapon>().Attack();
        }
       
        if (count < 3)
        {
            StartCoroutine(IEWeaponAttack(weapon.attackTime, ++count));
        }
        else
        {
            skill = 2;
        }
    }

    void SpawnGroundSword()
    {
        skill = 0;

        Vector3 dir = Vector3.Normalize(objPlayer.transform.position - transform.position);
        // Angle of the line to the player in degrees; with the player straight above it is 90, so
        // the spawner walks upward.
        float rotz = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

        // Set on the prefab before Instantiate, so the new spawner's Start picks the white or the
        // black ground sword.
        objGroundSword.GetComponent<SpawnGroundSword>().whitePhantom = whitePhantom;
        Instantiate(objGroundSword, transform.position, Quaternion.Euler(0, 0, rotz));
    }

    IEnumerator IEWeaponIdle(float time)
    {
        yield return new WaitForSeconds(time);
        skill = 1;
    }

    IEnumerator IEAttackable(float time)
    {
        yield return new WaitForSeconds(time);
        attackable = true;
    }

    /// <summary>
    /// Switches to sword form: it drops the tag, gives the second form its own health from
    /// sword.hp, and arms contact damage with sword.damage.
    /// </summary>
    void ChangeToSword()
    {
        animator.SetBool("Sword", true);
        transform.tag = "Untagged";
        phantom = false;
        enemyController.state = Magink.CharacterState.Idle;
        enemyController.hp = sword.hp;
        // Taken again at the switch, so WaveSword aims from where sprite[1] sits at that moment.
        phantomOffset = sprite[1].transform.position - transform.position;

        attackPlayer.enabled = true;
        attackPlayer.damage = sword.damage;
    }

    void Death()
    {
        ChangeToSword();
    }

    void Death2()
    {
        Level1Manager.getInstance().ChangeSence();
        KillSelf();
    }

    /// <summary>
    /// Asks the level manager to change scene, then removes this object.
    /// </summary>
    void KillSelf()
    {
        Level1Manager.getInstance().ChangeSence();
        Destroy(gameObject);
    }

    public void WaveSword()
    {
        // Aims from the root plus phantomOffset: with the player at (4,0), the root at (0,0) and
        // an offset of (1,1), dir is (3,-1), so the sprites flip to face right. The unnormalized
        // dir also becomes the knockback direction.
        dir = objPlayer.transform.position - transform.position - phantomOffset;
        attackPlayer.kbDir = dir;

        if (Vector3.Normalize(dir).x >= 0)
        {
            sprite[0].flipX = true;
            sprite[1].flipX = true;
            mCollider.localScale = new Vector3(-1, 1, 1);
        }
        else if (Vector3.Normalize(dir).x < 0)
        {
            sprite[0].flipX = false;
            sprite[1].flipX = false;
            mCollider.localScale = new Vector3(1, 1, 1);
        }
    }

    public void StartMove()
    {
        PlayWaveSwordAudio();
        // Uses dir from the last WaveSword call; before any call dir is zero, which
        // Vector3.Normalize returns as zero, so the body does not move.
        rb.velocity = Vector3.Normalize(dir) * moveSpeed;
    }

    public void StopMove()
    {

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Contact hurts only in sword form, and only between SwordAttack and SwordIdle, which set
        // and clear swordAttack.
        if(!phantom && swordAttack)
        {
            attackPlayer.Attack(other);
        }
    }

    void SwordIdle()
    {
        swordAttack = false;
    }

    void SwordAttack()
    {
        swordAttack = true;
    }

    public void PlayWaveSwordAudio()
    {
        mAudio.Play();
    }
}

/// <summary>
/// Inspector groups copied onto prefabs at Start. classWeapon supplies the Weapon prefab's values
/// and the spawn and launch intervals, classGroundSword supplies the spawner, and classSword
/// supplies the sword form's HP and damage.
/// </summary>
[Serializable]
public class classWeapon
{
    public float damage;
    public float speed;
    public float spawnTime;
    public float attackTime;
}

[Serializable]
public class classGroundSword
{
    public float damage;
    public float spawnGap;
    public float distance;
}

[Serializable]
public class classSword
{
    public float hp;
    public float damage;
}
