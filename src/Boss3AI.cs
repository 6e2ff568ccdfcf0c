/*
 * Drives a looping boss attack with a pool of shadow clones. Start prepares the shadow prefab and
 * instantiates count clones parked at poolPos. After StartAttack, IEAttack keeps restarting
 * itself: it sends shadows one at a time to random points near the player, waits count ×
 * attackGap, recalls them one at a time, then waits count × backGap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss3AI : MonoBehaviour
{
    /// <summary>
    /// Shared tuning for every shadow; count sets both the pool size and how many shadows each wave
    /// uses, so it must be at least 1 because index 0 is always used.
    /// </summary>
    public classBossShadow bossShadow;

    /// <summary>
    /// Inspector toggle: the next Update clears it and fires the Attack trigger once.
    /// </summary>
    public bool sw;
    
    private BossShadow[] bossShadows;

    private GameObject objBossShadow;
    private PlayerController playerController;
    private Animator animator;

    // Start is called before the first frame update
    private void Start()
    {
        playerController = PlayerController.getInstance();
        bossShadows = new BossShadow[bossShadow.count];
        objBossShadow = (Resources.Load("Prefab/Level3/Enemy/BossShadow") as GameObject);
        BossShadow shadow = objBossShadow.GetComponent<BossShadow>();
        // These fields are written on the loaded prefab before cloning, so each clone made below
        // starts with this boss, damage and pool position.
        shadow.boss = this;
        shadow.damege = bossShadow.damage;
        shadow.poolPos = bossShadow.poolPos;
        for (int i = 0; i < bossShadow.count; i++)
        {
            bossShadows[i] = Instantiate(objBossShadow, bossShadow.poolPos, transform.rotation).GetComponent<BossShadow>();
        }
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (sw)
        {
            sw = false;
            animator.SetTrigger("Attack");
        }
    }

    public void StartAttack()
    {
        StartCoroutine(IEAttack());
    }

    private IEnumerator IEAttack()
    {
        yield return new WaitForSeconds(1);
        BossShadowAttack();
        yield return new WaitForSeconds(bossShadow.count * bossShadow.attackGap);
        BossShadowBack();
        yield return new WaitForSeconds(bossShadow.count * bossShadow.backGap);
        StartCoroutine(IEAttack());
    }

    private void BossShadowAttack()
    {
        StartCoroutine(IEBossShadowAttack(0));
    }

    private IEnumerator IEBossShadowAttack(int count)
    {
        Vector2 rangePos = Random.insideUnitCircle;
        Vector3 playerPos = playerController.transform.position;
        // Offsets the player position by a random point in the unit circle, scaled per axis by
        // size; size (3, 2) with offset (0.5, -0.5) puts the shadow 1.5 right of and 1 below the
        // player.
        Vector3 pos = new Vector3(playerPos.x + (rangePos.x * bossShadow.size.x), playerPos.y + (rangePos.y * bossShadow.size.y), playerPos.z);

        bossShadows[count].SetPos(pos);
        yield return new WaitForSeconds(bossShadow.attackGap);

        count += 1;
        if (count < bossShadow.count)
        {
            StartCoroutine(IEBossShadowAttack(count));
        }
        else
        {
            yield return new WaitForSeconds(1);
            animator.SetTrigger("BackShadow");
        }
    }

    private void BossShadowBack()
    {
        StartCoroutine(IEBossShadowBack(0));
    }

    private IEnumerator IEBossShadowBack(int count)
    {
        bossShadows[count].ReadyBack();
        yield return new WaitForSeconds(bossShadow.backGap);

        count += 1;
        if (count < bossShadow.count)
        {
            StartCoroutine(IEBossShadowBack(count));
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            animator.SetTrigger("EndShadow");
        }
    }
}

[System.Serializable]
public class classBossShadow
{
    public float damage;
    public int count;
    public float attackGap;
    public float backGap;
    public Vector3 poolPos;
    public Vector2 size;

}
