using UnityEngine;
using Magink;

/// <summary>
/// Hp and state of an enemy. The state is mirrored into the animator's "state" integer every frame
/// (Idle 0, Move 1, Attack 2, Dash 3, Hurt 4, Death 5, Disappear 6); Hurt falls back to Idle after
/// hurtTime, Death and Disappear stay.
/// </summary>
public class EnemyController : MonoBehaviour
{
    public float hp;
    public CharacterState state;

    //受傷硬直時間
    [SerializeField]
    private float hurtTime = 0.5f;

    private float hurtTimer;
    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        if (state == CharacterState.Hurt)
        {
            hurtTimer += Time.deltaTime;
            if (hurtTimer >= hurtTime)
            {
                state = CharacterState.Idle;
            }
        }
        else
        {
            hurtTimer = 0;
        }
        if (animator != null)
        {
            animator.SetInteger("state", (int)state);
        }
    }
}
