/*
 * Spawned lightning bolt: on Start it picks two different animation variants and a sound, and it
 * damages Enemy- or Boss-tagged colliders that enter its trigger. KillSelf removes it.
 */
using Magink;
using UnityEngine;

public class LightningUltraSkill : MonoBehaviour
{
    Animator anim;
    [SerializeField] private AttackEnemy attackEnemy;
    [SerializeField] int no1;
    [SerializeField] int no2;
    [SerializeField] private AudioClip[] clips;
    private AudioSource myAudioSource;
    void Start()
    {
        anim = GetComponent<Animator>();

        // Random.Range with ints excludes the upper bound, so no1 and no2 fall in 1..4.
        no1 = Random.Range(1, 5);
        do
        {
            // The loop retries until no2 differs from no1.
            no2 = Random.Range(1, 5);
        }while(no1 == no2);

        myAudioSource = GetComponent<AudioSource>();
        // Odd variants (1, 3) play clips[0] and even ones (2, 4) play clips[1], so clips needs at
        // least two entries.
        if (no1 % 2 == 1 )
        {
            myAudioSource.clip = clips[0];
        }else
        {
            myAudioSource.clip = clips[1];
        }
        myAudioSource.Play();

        anim.SetInteger("no.1",no1);
        anim.SetInteger("no.2",no2);
    }

    public void KillSelf()
    {
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy" || other.tag == "Boss")
        {
            attackEnemy.Attack(other,SkillType.lightning);
        }
    }
}
