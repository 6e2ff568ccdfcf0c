/*
 * A fire tile whose integer state is sent to the Animator's "state" parameter every frame.
 * Contacts push targets away from the tile, and IEDisappear switches it to state 2 after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GroundFire : MonoBehaviour
{
    int state;

    Animator animator;
    AttackPlayer attackPlayer;

    void Start()
    {
        state = 0;
        attackPlayer = GetComponent<AttackPlayer>();
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        // This runs every frame, so a SetState call shows in the Animator on the next Update.
        animator.SetInteger("state", state);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        attackPlayer.kbDir = Vector3.Normalize(other.transform.position - transform.position);
        attackPlayer.Attack(other);
    }

    public void SetState(int num)
    {
        state = num;
    }

    //讓animation知道要結束了
    void KillSelf()
    {
        Destroy(gameObject);
    }
    public IEnumerator IEDisappear(float time)
    {
        yield return new WaitForSeconds(time);
        SetState(2);
    }
}
