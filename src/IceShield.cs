/*
 * Ice shield that absorbs hits for the player by spending ice MP and healing HP. It breaks once
 * ice MP runs out, and it destroys its parent object when killSelf is set.
 */
using UnityEngine;

public class IceShield : MonoBehaviour
{
    [Tooltip("get 1 damage decrease 1 * mpCostRate iceMP")]
    public float mpCostRate;

    [Tooltip("get 1 damage recovery 1 * hpRecoveryRate Player HP")]
    public float hpRecoveryRate;
    
    private Animator animator;
    public bool killSelf;

    // Audio。
    [SerializeField]
    private AudioClip brokenClip;
    [SerializeField]
    private AudioClip openClip;
    private AudioSource myAudioSource;
    void Start()
    {
        killSelf = false;
        animator = GetComponent<Animator>();
        // AudioSource。
        myAudioSource = GetComponent<AudioSource>();
        myAudioSource.PlayOneShot(openClip);
    }

    void Update()
    {
        // This runs every frame while MP stays at or below zero, so the Break flag is just set
        // again.
        if (PlayerController.getInstance().iceMP <= 0)
        {
            BreakShield();
        }

        if (killSelf)
        {
            KillSelf();
        }
        
    }

    /// <summary>
    /// 防禦結界受到攻擊判定。
    /// </summary>
    /// <param name="damage">玩家受到的傷害。</param>
    /// <param name="kbDir">玩家所受到的擊退方向。</param>
    /// <returns>如果玩家應該被擊退就是true，否則false。</returns>
    public bool GetHurt(float damage, Vector3 kbDir)
    {
        PlayerController.getInstance().lastAttackTime = Time.time;
        GetComponentInChildren<SpriteTwinkling>().StartTwinkling();
        // Example: damage 10, mpCostRate 2 and hpRecoveryRate 0.5 cost 20 ice MP and heal 5 HP,
        // capped at 100.
        PlayerController.getInstance().iceMP -= damage * mpCostRate;
        PlayerController.getInstance().hp += damage * hpRecoveryRate;
        if (PlayerController.getInstance().hp > 100f)
        {
            PlayerController.getInstance().hp = 100f;
        }
        return true;
    }

    public void BreakShield()
    {
        animator.SetBool("Break", true);
    }

    public void KillSelf()
    {
        // This destroys the parent, so the shield must sit under a holder object.
        GameObject.Destroy(transform.parent.gameObject);
    }

    private void PlayBreakClip()
    {
        myAudioSource.PlayOneShot(brokenClip);
    }
}
