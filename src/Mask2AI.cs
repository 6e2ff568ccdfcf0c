/*
 * A second boss mask that cycles through three skills, each driven by Animator parameters.
 * AttackCD ends an attack; hell fire and ground fire call it when they finish. It clears the
 * Attack flag and waits attackGap before the next skill. Start loads the hell-fire, explosion and
 * ground-fire prefabs from Resources, writes the inspector settings onto them, and passes the
 * spray-fire settings to a child SpawnSprayFire. Hell fire drops one strike per delay at random
 * spots near the player inside the ship's active area. Ground fire places a ring of spawners that
 * DestroyGroundFire later fades.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Mask2AI : MonoBehaviour
{
    /// <summary>
    /// Cached by getInstance and filled on the first call by searching the scene.
    /// </summary>
    static Mask2AI mMask2AI;

    public bool active;
    public float attackGap;
    public classHellFire hellFire;
    public classGroundExplode groundExplode;
    public classGroundFire groundFire;
    public classSprayFire sprayFire;

    public AudioClip[] intoGroundClips;
    public AudioClip[] GroundFireClips;

    GameObject objPlayer;
    GameObject objShip;

    GameObject objHellFire;
    GameObject objIntoGroundExplode;
    GameObject objExitGroundExplode;
    GameObject objSpawnGrounFire;

    GameObject[] objGroundFire;

    Animator animator;
    AudioSource[] audios;
    SpawnSprayFire spawnSprayFire;

    bool attackable = true;
    /// <summary>
    /// Starts at 2 so that the first Update moves it to skill 0.
    /// </summary>
    int skill = 2;

    public static Mask2AI getInstance()
    {
        if (mMask2AI == null)
        {
            mMask2AI = FindObjectOfType<Mask2AI>();
            if (mMask2AI == null)
            {
                Debug.LogError("Player doesn't has Mask2AI Script");
                return null;
            }
        }
        return mMask2AI;
    }

    void Start()
    {
        objPlayer = GameObject.Find("Player");
        objShip = GameObject.Find("Ship Map");
        
        SetHellFire();
        SetIntoGroundExplode();
        SetExitGroundExplode();
        SetSpawnGrounFire();

        spawnSprayFire = GetComponentInChildren<SpawnSprayFire>();
        spawnSprayFire.Setting(sprayFire.damage, sprayFire.moveSpeed, sprayFire.lifeTime, sprayFire.shakeTime, sprayFire.shakePower);

        objGroundFire = new GameObject[groundFire.count];

        animator = GetComponent<Animator>();
        audios = GetComponents<AudioSource>();
    }

    void Update()
    {
        if (active == true && attackable == true)
        {
            // Cycles 0, 1, 2, 0 and so on. For example, skill 2 becomes (2 + 1) % 3 = 0.
            skill = (skill + 1) % 3;
            animator.SetInteger("skill", skill);
            animator.SetBool("Attack", true);

            // Cleared here so a skill is picked only once. Only IEAttackable sets it back, after
            // AttackCD.
            attackable = false;
        }
    }

    void bossMove()
    {
        float distance = 1;

        // Places the boss one unit above the player's current position.
        Vector2 posTarget = objPlayer.transform.position;
        posTarget.y += distance;

        transform.position = posTarget;
    }

    void randHellFire()
    {
        // Starts the strike chain after one second, with the first strike counted as 1.
        StartCoroutine(IEHellFire(1f, 1));
    }

    IEnumerator IEHellFire(float time, int count)
    {
        yield return new WaitForSeconds(time);
        // Each step spawns one strike and restarts with count + 1. With hellFire.count at 3,
        // strikes 1, 2 and 3 spawn, and step 4 ends the skill through AttackCD.
        if (count > hellFire.count)
        {
            AttackCD();
        }

        else
        {
            Instantiate(objHellFire, FindActivePos(hellFire.distance), transform.rotation);
            StartCoroutine(IEHellFire(hellFire.gap, ++count));
        }
    }

    Vector2 FindActivePos(float distance)
    {
        Vector2 result;
        // Picks points in a square of half-width distance around the player and keeps picking
        // until the ship's ActiveArea accepts one.
        do
        {
            Vector2 posTarget = objPlayer.transform.position;
            float randX = Random.Range(-1f, 1f);
            float randY = Random.Range(-1f, 1f);

            result = new Vector2(posTarget.x + randX * distance, posTarget.y + randY * distance);
        } while (objShip.GetComponentInChildren<ActiveArea>().PosInArea(result) == false);

        return result;
    }

    IEnumerator IEAttackable(float time)
    {
        attackable = false;
        yield return new WaitForSeconds(time);
        attackable = true;
    }

    public void AttackCD()
    {
        animator.SetBool("Attack", false);
        StartCoroutine(IEAttackable(attackGap));
    }

    void IntoGroundExplode()
    {
        Instantiate(objIntoGroundExplode, transform.position, transform.rotation);
    }

    void ExitGroundExpolde()
    {
        // The exit explosion appears a quarter unit below the boss.
        float offsetY = -0.25f;
        Vector2 pos = transform.position;
        pos.y += offsetY;

        Instantiate(objExitGroundExplode, pos, transform.rotation);
    }
    
    void SpawnGroundFire()
    {
        // The integer overload returns 0 to 359, which is then stored as a float.
        float rot = Random.Range(0, 360);

        for (int i = 0; i < groundFire.count; i++)
        {
            // The spacing uses integer division. With a count of 4, spawners face rot, rot+90,
            // rot+180 and rot+270. With a count of 7 the step is 51 degrees, covering 357 in
            // total.
            objGroundFire[i] = Instantiate(objSpawnGrounFire, transform.position, Quaternion.Euler(0, 0, rot + i * (360 / groundFire.count)));
        }

        // The skill ends as soon as the spawners are placed; they keep laying fire on their own.
        AttackCD();
    }

    public void DestroyGroundFire()
    {
        for (int i = 0; i < groundFire.count; i++)
        {
            // Skips slots that were never filled or whose spawner is already destroyed, since
            // Unity treats destroyed objects as equal to null.
            if (objGroundFire[i] != null)
            {
                objGroundFire[i].GetComponent<SpawnGroundFire>().Disappear();
            }
        }
    }

    void FocusOnPlayer()
    {
        spawnSprayFire.FocusOnPlayer();
    }

    void SprayFire()
    {
        spawnSprayFire.StartSprayFire(sprayFire.count, sprayFire.rotSpeed, sprayFire.gap);
    }

    void ChangeLevel()
    {
        // Remaining ground fire fades before the manager swaps in the third mask.
        DestroyGroundFire();
        Level1Manager.getInstance().ChangeMask3();
    }

    void KillSelf()
    {
        Destroy(gameObject);
    }

    void SetHellFire()
    {
        // Resources.Load returns the prefab asset itself, so the values written below apply to
        // every later Instantiate of it.
        objHellFire = Resources.Load<GameObject>("Prefab/Level1/Enemy/Mask2/HellFire");

        HellFire controller = objHellFire.GetComponent<HellFire>();

        controller.damage = hellFire.damage;
        controller.shakeTime = hellFire.shakeTime;
        controller.shakePower = hellFire.shakePower;
    }

    void SetIntoGroundExplode()
    {
        objIntoGroundExplode = Resources.Load<GameObject>("Prefab/Level1/Enemy/Mask2/IntoGroundExplode");

        GroundExplode controller = objIntoGroundExplode.GetComponent<GroundExplode>();

        controller.damage = groundExplode.intoDamage;
        controller.shakeTime = groundExplode.shakeTime;
        controller.shakePower = groundExplode.shakePower;
    }

    void SetExitGroundExplode()
    {
        objExitGroundExplode = Resources.Load<GameObject>("Prefab/Level1/Enemy/Mask2/ExitGroundExplode");

        GroundExplode controller = objExitGroundExplode.GetComponent<GroundExplode>();

        controller.damage = groundExplode.exitDamage;
        controller.shakeTime = groundExplode.shakeTime;
        controller.shakePower = groundExplode.shakePower;
    }

    void SetSpawnGrounFire()
    {
        objSpawnGrounFire = Resources.Load<GameObject>("Prefab/Level1/Enemy/Mask2/SpawnGroundFire");

        SpawnGroundFire controller = objSpawnGrounFire.GetComponent<SpawnGroundFire>();

        controller.damage = groundFire.damage;
        controller.spawnGap = groundFire.spawnGap;
        controller.distance = groundFire.distance;
    }

    public void PlayIntoGroundAudio(int i)
    {
        // Source 0 plays the into-ground clips and source 1 the ground-fire clips, so the object
        // needs at least two AudioSources in that order.
        audios[0].clip = intoGroundClips[i];
        audios[0].Play();
    }

    public void PlayGroundFireAudio(int i)
    {
        audios[1].clip = GroundFireClips[i];
        audios[1].Play();
    }
}

/// <summary>
/// Hell-fire settings: count strikes, gap seconds apart, each within distance of the player on both
/// axes.
/// </summary>
[System.Serializable]
public class classHellFire
{
    public float damage;
    public int count;
    public float gap;
    public float distance;
    public float shakeTime;
    public float shakePower;
}

[System.Serializable]
public class classGroundExplode
{
    public float intoDamage;
    public float exitDamage;
    public float shakeTime;
    public float shakePower;
}

[System.Serializable]
public class classGroundFire
{
    public float damage;
    /// <summary>
    /// Sets both the number of spawners in the ring and the length of the objGroundFire array.
    /// </summary>
    public int count;
    public float distance;
    public float spawnGap;
}

/// <summary>
/// Damage, moveSpeed, lifeTime and the shake values go to SpawnSprayFire.Setting in Start. Count,
/// rotSpeed and gap go to StartSprayFire.
/// </summary>
[System.Serializable]
public class classSprayFire
{
    public float damage;
    public int count;
    public float gap;
    public float rotSpeed;
    public float moveSpeed;
    public float lifeTime;
    public float shakeTime;
    public float shakePower;
}
