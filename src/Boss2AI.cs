/*
 * Runs a looping boss fight: after sw is set or StartAttack is called, IEBossAI chains a
 * hydro-pump volley, a dive, boiling-water bursts that chase the player, a reappearance with a
 * second volley, a retreat and a dash series, then starts itself again. Each skill is a
 * self-restarting coroutine that counts up to its attackCount. IEBossAI waits
 * attackCount*attackGap plus skillGap for each skill, so those config values set the pacing. Start
 * copies tuning from the serializable config classes into the child HydroPump, the child
 * AttackPlayer and the boil-water prefab, then fills the pool. Update stops every coroutine once
 * the EnemyController reports death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Boss2AI : MonoBehaviour {
    public GameObject objHydroPump;
    public GameObject rayPointTop;
    public GameObject rayPointDown;
    public Transform leftBoss1;
    public Transform leftBoss2;
    public Transform rightBoss1;
    public Transform rightBoss2;
    public ParticleFollow particle;
    public ObjectPoolController poolBoilWater;
    public Ease ease;
    public bool sw;
    public float skillGap;
    public float EnterTime;
    public float backTime;
    public classHydroPump hydroPump;
    public classDash dash;
    public classBoilWater boilWater;
    public AudioClip[] hydroPumpClips;
    public int outPutSizeIceUltra;
    GameObject player;
    HydroPump sHydroPump;
    RaycastHit2D hit;
    float lengthTop;
    float lengthDown;
    Animator animator;
    int currentPoint;
    int lastPoint;
    bool death = false;
    AudioSource[] audios;
    /// <summary>
    /// Single-bit layer mask, so the hydro-pump raycasts only hit colliders on that one layer.
    /// ShootHydroPump expects whatever it hits there to have a Column component.
    /// </summary>
    LayerMask layerMask = 1 << 14;
    GameObject boilWaterObj;

    void Start () {
        GetComponentInChildren<AttackPlayer>().damage = dash.damage;
        // The damage value is written onto the loaded prefab before the prefab is handed to the
        // pool, so it has to happen before GenerateObject.
        boilWaterObj = Resources.Load<GameObject>("Prefab/Level2/Enemy/BubbleManager");
        boilWaterObj.GetComponent<BubbleManager>().damage = boilWater.damage;
        poolBoilWater.GenerateObject(boilWaterObj, boilWater.count, boilWater.poolPos);
        player = PlayerController.getInstance().gameObject;
        animator = GetComponent<Animator>();
        sHydroPump =GetComponentInChildren<HydroPump>();
        sHydroPump.damage = hydroPump.damage;
        sHydroPump.iceshieldDamage = hydroPump.iceshieldDamage; 
        sHydroPump.iceshieldRate = hydroPump.iceshieldRate;
        sHydroPump.maxLength = hydroPump.length;
        sHydroPump.spatterPerLength = hydroPump.spatterPerLength;

        audios = GetComponents<AudioSource>();
    }
    void Update () {
        // Setting sw acts as a one-shot trigger: the flag is cleared right after use, so
        // StartAttack runs once per set.
        if(sw)
        {
            StartAttack();
            sw = false;
        }

        // The death flag makes this block run only once, even though the state stays Death on
        // every later frame.
        if(!death && GetComponent<EnemyController>().state==Magink.CharacterState.Death)
        {
            death = true;
            Death();
            // Halts IEBossAI together with any running skill chains, since all of them are
            // coroutines on this component.
            StopAllCoroutines();
        }
    }
    /// <summary>
    /// A count of 0 plays the "Appear" trigger over 0.833s; any other count plays "Move" over
    /// 0.733s. IEBossAI passes Random.Range(0,3), which gives 0, 1 or 2, so about one call in three
    /// uses "Appear".
    /// </summary>
    public void Appear(bool right = true, int count = 0)
    {
        float time;
        if(count==0)
        {
            animator.SetTrigger("Appear");
            time = 0.833f;
        }
        else
        {
            animator.SetTrigger("Move");
            time = 0.733f;
        }
        if(right)
        {
            particle.Play();
            transform.DOMove(rightBoss2.position, time).SetEase(ease);
        }
        else
        {
            particle.Play();
            transform.DOMove(leftBoss2.position, time).SetEase(ease);
        }
    }

    public void StartAttack()
    {
        // Stopping everything first ensures only one fight loop runs, even if StartAttack is
        // called again mid-cycle.
        StopAllCoroutines();
        StartCoroutine(IEBossAI());
        Level2Manager.getInstance().DisappearAllLightCloud();
    }
    IEnumerator IEBossAI()
    {
        yield return new WaitForSeconds(EnterTime+skillGap);
        StartCoroutine(IEHydroPump(0));
        yield return new WaitForSeconds(hydroPump.attackCount*(hydroPump.attackGap)+skillGap);
        StartCoroutine(IEIntoWater());
        // 1.42s is the same wait IEIntoWater uses before repositioning, so the boil-water phase
        // starts only after the dive finishes.
        yield return new WaitForSeconds(1.42f+skillGap);
        StartCoroutine(IEBoilWater(player.transform.position, 0));
        Level2Manager.getInstance().SpawnFrog();
        yield return new WaitForSeconds(boilWater.attackCount*(boilWater.attackGap)+skillGap);
        Level2Manager.getInstance().DisappearAllLightCloud();
        Appear(false,Random.Range(0,3));
        yield return new WaitForSeconds(EnterTime+skillGap);
        StartCoroutine(IEHydroPump(0));
        yield return new WaitForSeconds(hydroPump.attackCount*(hydroPump.attackGap)+skillGap);
        StartCoroutine(IEBack());
        yield return new WaitForSeconds(backTime+skillGap);
        StartCoroutine(IEDash(0));
        yield return new WaitForSeconds(dash.attackCount*(dash.attackGap)+skillGap);
        Level2Manager.getInstance().RespawnAllColumns();
        yield return new WaitForSeconds(skillGap);
        Appear(true,Random.Range(0,3));
        // The cycle restarts by launching a fresh copy of itself instead of looping, so
        // StopAllCoroutines is what ends it.
        StartCoroutine(IEBossAI());
        
    }
    /// <summary>
    /// Casts two parallel rays, from the top and bottom ray points, along the direction from the
    /// pump to the player, each capped at hydroPump.length. If neither ray hits, the shot goes full
    /// length. Otherwise it is cut to the shorter hit distance and the Column that was hit is
    /// destroyed.
    /// </summary>
    public void ShootHydroPump()
    {
        lengthTop = hydroPump.length;
        lengthDown = hydroPump.length; 
        Vector3 dir = Vector3.Normalize(player.transform.position - objHydroPump.transform.position);
        hit = Physics2D.Raycast(rayPointTop.transform.position,dir,hydroPump.length,layerMask.value);
        if(hit.collider)
        {
            lengthTop = Vector3.Distance(rayPointTop.transform.position, hit.point);
        }
        hit = Physics2D.Raycast(rayPointDown.transform.position,dir,hydroPump.length,layerMask.value);
        if(hit.collider)
        {
            lengthDown = Vector3.Distance(rayPointDown.transform.position, hit.point);
        }
        Debug.DrawRay(rayPointTop.transform.position,dir,Color.blue,lengthTop);
        Debug.DrawRay(rayPointDown.transform.position,dir,Color.blue,lengthDown);
        // Both lengths stay at their initial value only when neither ray hit anything within
        // range.
        if(lengthTop==hydroPump.length&&lengthDown==hydroPump.length)
        {
           sHydroPump.Shoot(hydroPump.length, dir);
        }
        else if(lengthTop<lengthDown)
        {
           // hit still holds the bottom ray's result here, so the top ray is cast again to get the
           // collider that the top ray struck.
           hit = Physics2D.Raycast(rayPointTop.transform.position,dir,hydroPump.length,layerMask.value);
           sHydroPump.Shoot(lengthTop, dir);
           hit.collider.gameObject.GetComponent<Column>().Destory();
        }
        else if(lengthDown<lengthTop)
        {
            sHydroPump.Shoot(lengthDown, dir);
            hit.collider.gameObject.GetComponent<Column>().Destory();
        }
    }
    public void Dash()
    {
        PlayDashAudio();
        transform.localScale = new Vector3(1, 1, 1);
        // Picks the nearest of the first eight children of dash.point. For example, at distances
        // 4, 2.5 and 7 it keeps index 1.
        int closest = -1;
        float distance = float.MaxValue;
        float tmp;
        for(int i =0; i <8;i++)
        {
            tmp = Vector3.Distance(transform.position, dash.point.GetChild(i).transform.position);
            if(tmp<distance)
            {
                distance = tmp;
                closest = i;
            }
        }
        transform.position = dash.point.GetChild(closest).transform.position;
        particle.Play();
        Vector3 dir = Vector3.Normalize(player.transform.position-transform.position);
        // Vector3.Angle gives only 0 to 180 degrees from left, so the player's side decides the
        // sign. For a player straight above, angle is 90 and the rotation becomes 270, which turns
        // a left-facing sprite upward.
        float angle = Vector3.Angle(Vector3.left,dir);
        if(player.transform.position.y>transform.position.y)
        {
            transform.rotation = Quaternion.Euler(0, 0, 360-angle);
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 0, angle);
        }
        // SetRelative makes the tween add dir*dash.distance to the current position instead of
        // moving toward an absolute point.
        transform.DOMove(dir*dash.distance, dash.time).SetRelative();
        CameraController.getInstance().Shake(1,0.5f);
    }

    /// <summary>
    /// Each step fires one "Shoot" trigger, waits attackGap, then starts the next step with
    /// count+1. Total run time is attackCount*attackGap, which matches IEBossAI's wait.
    /// </summary>
    IEnumerator IEHydroPump(int count)
    {
        if(count < hydroPump.attackCount)
        {
            animator.SetTrigger("Shoot");
            CameraController.getInstance().Shake(0.8f,0.08f,20,45);
            yield return new WaitForSeconds(hydroPump.attackGap);
            StartCoroutine(IEHydroPump(++count));
        }
    }

    IEnumerator IEDash(int count)
    {
        if(count < dash.attackCount)
        {
            animator.SetBool("Dash",true);
            Dash();
            yield return new WaitForSeconds(dash.attackGap);
            StartCoroutine(IEDash(++count));
        }
        else
        {
            // After the last dash, rotation and both scales are reset and the boss is placed at
            // rightBoss1, ready for Appear(true, ...) to move it in.
            animator.SetBool("Dash",false);
            this.transform.rotation = Quaternion.Euler(0, 0, 0);
            particle.Stop();
            this.transform.localScale = new Vector3(1, 1, 1);
            sHydroPump.transform.localScale = new Vector3(1, 1, 1);
            this.transform.position = rightBoss1.position;
        }       
    }

    /// <summary>
    /// Each burst moves the target toward the player by at most boilWater.distance. The first call
    /// passes the player's own position, so the first burst lands on the player. Later, with a
    /// distance of 2 and the player 5 units away, the target advances 2 units.
    /// </summary>
    IEnumerator IEBoilWater(Vector3 pos, int count)
    {
        if(count < boilWater.attackCount)
        {
            Vector3 dir = Vector3.Normalize(player.transform.position - pos);
            if(Vector3.Distance(pos,player.transform.position)<=boilWater.distance)
            {
                pos = player.transform.position;
            }
            else
            {
                pos = pos + dir*boilWater.distance;
            }
            StartCoroutine(poolBoilWater.GetObject().GetComponent<BubbleManager>().IEBoilWater(pos, boilWater.heatingTime));
            yield return new WaitForSeconds(boilWater.attackGap);
            StartCoroutine(IEBoilWater(pos, ++count));
        }
    }

    IEnumerator IEBack()
    {
        animator.SetBool("Back",true);
        yield return new WaitForSeconds(backTime);
        particle.Stop();
        // A scale of -1 on x mirrors the boss so it faces the other way from the left-side spawn
        // point.
        this.transform.localScale = new Vector3(-1, 1, 1);
        this.transform.position = leftBoss1.position;
        animator.SetBool("Back",false);

    }

    /// <summary>
    /// After the dive animation, the boss is mirrored and moved to leftBoss1, and the light clouds
    /// are spawned. The child HydroPump is mirrored too, so later shots match the facing.
    /// </summary>
    IEnumerator IEIntoWater()
    {
        animator.SetTrigger("IntoWater");
        yield return new WaitForSeconds(1.42f);
        particle.Stop();
        this.transform.localScale = new Vector3(-1, 1, 1);
        this.transform.position = leftBoss1.transform.position;
        Level2Manager.getInstance().GenLightClouds();
        particle.Stop();
        this.transform.localScale = new Vector3(-1, 1, 1);
        sHydroPump.transform.localScale = new Vector3(-1, 1, 1);
        this.transform.position = leftBoss1.position;
    }
    /// <summary>
    /// Only triggers the death animation and level reactions. Stopping the fight loop is done by
    /// Update.
    /// </summary>
    public void Death()
    {
        animator.SetTrigger("WaitToDeath");
        Level2Manager.getInstance().FrogDeath();
        Director.getInstance().PlayCurrentAnimation();
    }

    public void ShakeCamera()
    {
        CameraController.getInstance().Shake(0.3f,0.3f);
    }

    public void Killself()
    {
        Level2Manager.getInstance().FrogDisappear();
        Destroy(particle);
        Destroy(this.gameObject);
    }

    public void PlayHydroPumpAudio(int i)
    {
        // The AudioSources are indexed by their order on the GameObject, so at least five are
        // needed. Slot 0 is shared by all hydro-pump clips, and a new clip replaces one that is
        // still playing.
        audios[0].clip = hydroPumpClips[i];
        audios[0].Play();
    }

    public void PlayIntoWaterAudio()
    {
        audios[1].Play();
    }

    public void PlayWalkAudio()
    {
        audios[2].Play();
    }
    public void PlayDashAudio()
    {
        audios[3].Play();
    }

    public void PlayDeathAudio()
    {
        audios[4].Play();
    }
}
[System.Serializable]
public class classHydroPump
{
    public float damage;
    public float iceshieldDamage;
    public float iceshieldRate;
    public int attackCount;
    public float attackGap;
    public float length;
    public float spatterPerLength;
}
[System.Serializable]
public class classDash
{
    public float damage;
    public int attackCount;
    public float attackGap;
    public float distance;
    public float time;
    /// <summary>
    /// Parent transform whose first eight children are the dash start points searched in Dash.
    /// </summary>
    public Transform point;
}
[System.Serializable]
public class classBoilWater
{
    public float damage;
    public int attackCount;
    public float attackGap;
    public float heatingTime;
    public float distance;
    public Vector3 poolPos;
    /// <summary>
    /// Number of boil-water objects the pool creates in Start, placed at poolPos.
    /// </summary>
    public int count;
}
