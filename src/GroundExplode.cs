/*
 * An explosion hazard that copies its damage into the sibling AttackPlayer. On each trigger
 * contact it pushes the touched collider straight away from the explosion's centre.
 */
using UnityEngine;

public class GroundExplode : MonoBehaviour
{
    [HideInInspector]
    public float damage;
    [HideInInspector]
    public float shakeTime;
    [HideInInspector]
    public float shakePower;

    AttackPlayer attackPlayer;

    void Start()
    {
        GetComponent<AttackPlayer>().damage = damage;
        attackPlayer = GetComponent<AttackPlayer>();
    }

    void Update()
    {
    }

    //讓animation知道要結束了
    void KillSelf()
    {
        Destroy(gameObject);
    }

    void ShakeCamera1()
    {
        CameraController.getInstance().Shake(shakeTime, shakePower);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // The direction is worked out again for each contact, so targets on opposite sides are
        // pushed opposite ways.
        attackPlayer.kbDir = Vector3.Normalize(other.transform.position - transform.position);
        attackPlayer.Attack(other);
    }
}
