/*
 * Draws a water jet from this object toward a direction, scatters spatter sprites along it and
 * deals its damage to the player. Shoot stores the beam length, rotates and sizes the beam parts
 * and fires the Shoot animation. ShowSpatter and AttackPlayer read that stored length, so they
 * only give sensible results after Shoot. The damage depends on whether a raycast toward the
 * player first meets an ice shield or the player.
 */
using UnityEngine;
using DG.Tweening;

public class HydroPump : MonoBehaviour
{
    public GameObject head;
    public GameObject body;
    public GameObject end;
    public GameObject randEnd;
    public ObjectPoolController insideSpatter;
    public ObjectPoolController outsideSpatter;
    [HideInInspector]
    public float damage;
    [HideInInspector]
    public float iceshieldDamage;
    [HideInInspector]
    public float iceshieldRate;
    [HideInInspector]
    public float maxLength;
    [HideInInspector]
    public float spatterPerLength;

    private float length;
    private PlayerController player;
    private Animator animator;
    private GameObject hitEffect;
    private GameObject iceHitEffect;

    private GameObject iceHitEffecting;
    /// <summary>
    /// 256 is bit 8, so the raycast only sees colliders on layer 8.
    /// </summary>
    LayerMask layerMask = 256;

    // Use this for initialization
    void Start()
    {
        player = PlayerController.getInstance();
        animator = GetComponent<Animator>();
        hitEffect = Resources.Load<GameObject>("Prefab/Common/HitEffect");
        iceHitEffect = Resources.Load<GameObject>("Prefab/Common/IceHitEffect");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Shoot(float length, Vector3 dir)
    {
        this.length = length;
        // Points the local -x axis along dir, which is why end and body sit at negative x.
        float angle = Mathf.Atan2(-dir.y, -dir.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0, 0, angle);

        end.transform.localPosition = new Vector3(-length, 0, 0);
        body.transform.localPosition = new Vector3(-length / 2, 0, 0);
        // The body width follows the length: a length of 4 gives 4 / 2 * 100 - 20 = 180.
        body.transform.localScale = new Vector3(length / 2 * 100 - 20, 2.5f, 1);
        randEnd.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(-10f, 10f)));

        animator.SetTrigger("Shoot");

        CameraController.getInstance().Shake(0.4f, 0.5f);
    }

    public void ShowSpatter()
    {
        // Loops while i < length * spatterPerLength, so 3 * 1.5 = 4.5 gives five passes.
        for (int i = 0; i < length * spatterPerLength; i++)
        {
            ObjectOfPool obj1 = insideSpatter.GetObject();
            ObjectOfPool obj2 = outsideSpatter.GetObject();

            obj1.transform.localPosition = new Vector3(-Random.Range(0f, length), Random.Range(-0.25f, 0.25f), 0f);
            obj1.GetComponent<Animator>().SetTrigger("Show");

            // Each pass takes one outside spatter and puts it above or below the jet with equal
            // odds; the upper one is flipped 180 degrees about x.
            if (Random.Range(0, 2) == 1)
            {
                obj2.transform.localPosition = new Vector3(-Random.Range(0f, length), Random.Range(0.25f, 0.75f), 0f);
                obj2.transform.localRotation = Quaternion.Euler(new Vector3(180f, 0, 0));
                obj2.GetComponent<Animator>().SetTrigger("Show");
            }
            else
            {

                obj2.transform.localPosition = new Vector3(-Random.Range(0f, length), Random.Range(-0.25f, -0.75f), 0f);
                obj2.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0, 0));
                obj2.GetComponent<Animator>().SetTrigger("Show");
            }
        }
    }

    public void AttackPlayer()
    {
        // The range check uses distance from this object, not the angle of the beam.
        if (Vector3.Distance(transform.position, PlayerController.getInstance().transform.position) > length)
        {
            return;
        }

        Vector3 rayVector = Vector3.Normalize(player.transform.position - transform.position);

        // Only the first collider on the mask counts, so a shield in front of the player takes the
        // hit.
        RaycastHit2D collidersHit = Physics2D.Raycast(transform.position, rayVector, maxLength, layerMask.value);
        if (collidersHit)
        {
            if (collidersHit.collider.tag == "IceShield")
            {
                // iceMP is read before it is overwritten with -1 or -3, so the damage uses the old
                // value. For example, damage 10, iceshieldDamage 50, iceMP 20 and rate 0.5 give 10
                // + Floor(15) = 25.
                float tmpIceMP = player.iceMP;
                player.iceMP = Level2Manager.getInstance().boss.GetComponent<Boss2AI>().outPutSizeIceUltra == 1 ? -1 : -3f;
                player.lastAttackTime = Time.time;
                if (player.GetHurt(damage + Mathf.Floor((iceshieldDamage - tmpIceMP) * iceshieldRate), new Vector3(rayVector.x, rayVector.y, 0f)))
                {
                    NumberManager.getInstance().GeneratorNumber((int)(damage + Mathf.Floor((iceshieldDamage - tmpIceMP) * iceshieldRate)), collidersHit.point, rayVector, 4);
                    Instantiate(hitEffect, collidersHit.point, transform.rotation);
                }
                // The ice effect spawns whether or not GetHurt accepted the hit, and is destroyed
                // after two seconds.
                iceHitEffecting = Instantiate(iceHitEffect, collidersHit.point, transform.rotation);
                Destroy(iceHitEffecting, 2f);
            }
            else if (collidersHit.transform.name == "Player")
            {
                // A direct hit deals a fixed 100, not the damage field.
                if (player.GetComponent<PlayerController>().GetHurt(100f, new Vector3(rayVector.x, rayVector.y, 0f)))
                {
                    NumberManager.getInstance().GeneratorNumber(100, collidersHit.point, rayVector, 4);
                    Instantiate(hitEffect, collidersHit.point, transform.rotation);
                }
            }
        }
    }
}
