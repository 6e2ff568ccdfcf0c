/*
 * Fires a burst of SprayFire shots from a turret that turns toward the player by at most
 * rotationSpeed degrees per shot. Setting writes the shot values onto the SprayFire prefab, and
 * FocusOnPlayer snaps the aim. StartSprayFire fires the first shot at once and then one every
 * attackGap until sprayFireCount shots have gone. It then tells the Mask2AI instance to start its
 * cooldown and remove the ground fire.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq.Expressions;

public class SpawnSprayFire : MonoBehaviour
{
    private int sprayFireCount;
    private float rotationSpeed;
    private float attackGap;
    private int count;
    private float thisRotz;
    private float rotz;
    private Vector3 dir;
    private GameObject objPlayer;
    private GameObject objFire;
    private AudioSource mAudio;

    private Mask2AI mask2;

    // Start is called before the first frame update
    void Start()
    {
        objPlayer = GameObject.Find("Player");
        mAudio = GetComponent<AudioSource>();
        mask2 = Mask2AI.getInstance();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Setting(float damage, float moveSpeed, float lifeTime, float shaketime, float shakepower)
    {
        objFire = Resources.Load<GameObject>("Prefab/Level1/Enemy/Mask2/SprayFire");
        SprayFire sprayFire = objFire.GetComponent<SprayFire>();
        sprayFire.damage = damage;
        sprayFire.moveSpeed = moveSpeed;
        sprayFire.lifeTime = lifeTime;
        sprayFire.shakeTime = shaketime;
        sprayFire.shakePower = shakepower;
    }

    public void StartSprayFire(int sprayfirecount ,float rotationspeed, float attackgap)
    {
        sprayFireCount = sprayfirecount;
        rotationSpeed = rotationspeed;
        attackGap = attackgap;

        count = 0;

        // With 3 shots and an attackGap of 0.5, shots fire at 0, 0.5 and 1.0 s, and the wrap-up
        // runs at 1.5 s.
        StartCoroutine(IESprayFire(0));
    }

    IEnumerator IESprayFire(float time)
    {
        yield return new WaitForSeconds(time);

        if (count < sprayFireCount)
        {
            ChangeDiretion();
            StartCoroutine(IESprayFire(attackGap));
        }
        else
        {
            mask2.AttackCD();
            mask2.DestroyGroundFire();
        }
    }

    void ChangeDiretion()
    {
        dir = objPlayer.transform.position - transform.position;
        rotz = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        
        // Atan2 gives -180..180, and shifting negative angles keeps rotz in 0..360 like thisRotz.
        if(rotz < 0)
        {
            rotz += 360;
        }
        count++;

        if (count > sprayFireCount)
        {
            mask2.AttackCD();
        }
        else if (Mathf.Abs(thisRotz - rotz) <= rotationSpeed)
        {
            thisRotz = rotz;
        }
        else if (thisRotz - rotz >= 180 || thisRotz - rotz >= -180 && thisRotz - rotz <= 0)
        {
            thisRotz += rotationSpeed;

            if(thisRotz > 360)
            {
                thisRotz -= 360;
            }
        }
        else
        {
            thisRotz -= rotationSpeed;

            if (thisRotz < 0)
            {
                thisRotz += 360;
            }
        }

        transform.rotation = Quaternion.Euler(0, 0, thisRotz);

        // The shot spawns 0.75 units out along the new aim, and a sound plays for each shot.
        Vector3 offset = new Vector3(Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad), 0) * 0.75f;
        Instantiate(objFire, transform.position + offset, transform.rotation);
        mAudio.Play();
    }

    public void FocusOnPlayer()
    {
        dir = objPlayer.transform.position - transform.position;
        rotz = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        if (rotz < 0)
        {
            rotz += 360;
        }
        // Kept in 0..360, as ChangeDiretion compares it.
        thisRotz = rotz;
        transform.rotation = Quaternion.Euler(0, 0, thisRotz);
    }
}
