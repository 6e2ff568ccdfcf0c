/*
 * Plays a charging sound when spawned, and can then damage the object it is parented to with a
 * fire attack and remove itself. Explode and DestroySelf are not called from within this class.
 */
using Magink;
using UnityEngine;

public class FireUltraExplode : MonoBehaviour
{
    private GameObject hurtTarget;
    [SerializeField] private AttackEnemy attackEnemy;
    AudioSource myAudioSource;
    [SerializeField] private AudioClip chargingClip;
    [SerializeField] private AudioClip explosionClip;
    // Start is called before the first frame update
    void Start()
    {
        myAudioSource = GetComponent<AudioSource>();
        myAudioSource.clip = chargingClip;
        myAudioSource.Play();
    }

    private void Explode()
    {
        myAudioSource.PlayOneShot(explosionClip);
        // The target is the parent object, so this must sit under an enemy with a Collider2D.
        // UltraSkillController's fire signs are parented that way.
        hurtTarget = gameObject.transform.parent.gameObject;
        attackEnemy.Attack(hurtTarget.GetComponent<Collider2D>(), SkillType.fire);
    }

    private void DestroySelf()
    {
        Destroy(gameObject);
    }
}
