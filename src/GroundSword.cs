using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The animator's state mirrors the state field; 2 is set after the lifetime.
/// </summary>
public class GroundSword : MonoBehaviour
{
    private int state;
    private Animator animator;
    private AttackPlayer attackPlayer;

    // Start is called before the first frame update
    void Start()
    {
        // The random pick is kept in state, so Update does not overwrite it.
        state = UnityEngine.Random.Range(0, 2);
        animator = GetComponent<Animator>();
        animator.SetInteger("state", state);
        attackPlayer = GetComponent<AttackPlayer>();

        // After 5 seconds the sword switches to state 2.
        StartCoroutine(IEDisappear(5));
    }

    // Update is called once per frame
    void Update()
    {
        // Rewritten every frame, so change the state through SetState, not on the animator
        // directly.
        animator.SetInteger("state", state);
    }

    public void SetState(int num)
    {
        state = num;
    }

    void KillSelf()
    {
        Destroy(gameObject);
    }

    IEnumerator IEDisappear(float time)
    {
        yield return new WaitForSeconds(time);
        SetState(2);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Knockback points from the sword to whatever it touches; matching positions give a zero
        // vector.
        attackPlayer.kbDir = Vector3.Normalize(other.transform.position - transform.position);
        attackPlayer.Attack(other);
    }
}
