/*
 * Ice projectile that flies at a fixed velocity and calls an ice attack on overlapping enemies and
 * bosses each physics step. Its ending animation is timed to play just before it is destroyed at
 * lifeTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IceTornado : MonoBehaviour
{
    public float moveSpeed;
    public float lifeTime;

    private Vector2 mDirection;
    private Rigidbody2D mBody;
    private Animator animator;

    [SerializeField]
    private Transform predictArea;

    private AttackEnemy attackEnemy;

    private float endingAnimationTime = 0.417f;

    private void Start()
    {
        mBody = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        attackEnemy = GetComponent<AttackEnemy>();
        // The ending starts endingAnimationTime early so the animation finishes as the object is
        // destroyed; lifeTime 2 triggers it at 1.583 s.
        StartCoroutine(SetEndingTrigger(lifeTime - endingAnimationTime));
        GameObject.Destroy(this.gameObject, lifeTime);
    }

    private void FixedUpdate()
    {
        mBody.velocity = mDirection * moveSpeed;
    }

    public void SetDirection(Vector3 dir)
    {
        // Not normalized, so the length of dir scales the speed.
        mDirection = new Vector2(dir.x, dir.y);

        float dot = Vector3.Angle(Vector3.right, dir);
        if (dir.y < 0)
        {
            // Angle is unsigned (0–180), so downward directions map to 180–360; (0, -1) gives 270,
            // and Rotate adds this to the current rotation.
            dot = 360 - dot;
        }
        predictArea.Rotate(Vector3.forward, dot);
    }

    IEnumerator SetEndingTrigger(float time)
    {
        yield return new WaitForSeconds(time);
        animator.SetTrigger("Ending");
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "Enemy" || other.tag == "Boss")
        {
            attackEnemy.Attack(other, Magink.SkillType.ice);
        }
        
    }

}
