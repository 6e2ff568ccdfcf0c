/*
 * Controls one pooled shadow clone of the boss: it teleports near the player, dashes toward them
 * with a DOTween move, tweens back to the boss, and returns to its pool position.
 */
using UnityEngine;
using DG.Tweening;

public class BossShadow : MonoBehaviour
{
    public Boss3AI boss;
    public float damege;
    public float distance;
    public float duration;
    public Vector3 poolPos;
    public Ease ease;

    private Animator animator;
    private AttackPlayer attackPlayer;
    private Vector3 dir;
    private TrailRenderer trailRenderer;
    // Start is called before the first frame update
    void Start()
    {
        attackPlayer = GetComponent<AttackPlayer>();
        attackPlayer.damage = damege;
        animator = GetComponent<Animator>();
        trailRenderer = GetComponentInChildren<TrailRenderer>();
        trailRenderer.sortingLayerName = "Skill";
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetPos(Vector3 pos)
    {
        transform.position = pos;
        // The direction is fixed at placement, so the dash and the knockback aim at where the
        // player stood then.
        dir = (Vector3.Normalize(PlayerController.getInstance().transform.position - pos));
        attackPlayer.kbDir = dir;
        animator.SetInteger("Rand", Random.Range(0, 3));
        animator.SetTrigger("Attack");
    }

    public void Dash()
    {
        // SetRelative makes the tween move by dir × distance from the current spot.
        transform.DOMove(dir * distance, duration).SetRelative().SetEase(ease);
    }

    public void ReadyBack()
    {
        animator.SetTrigger("Back");
    }

    public void Back()
    {
        transform.DOMove(boss.transform.position, 0.1f).SetEase(ease);
    }

    public void BackToPool()
    {
        transform.position = poolPos;
        // Clearing after the teleport drops the trail segment that would otherwise streak to the
        // pool.
        trailRenderer.Clear();
    }
}
