/*
 * A fire strike that copies its damage into the sibling AttackPlayer and pushes each touching
 * collider away from its centre. It also offers camera-shake and self-destroy methods that use the
 * values Mask2AI writes onto its prefab.
 */
using UnityEngine;

public class HellFire : MonoBehaviour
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
        attackPlayer = GetComponent<AttackPlayer>();
        attackPlayer.damage = damage;
    }

    void Update()
    {
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        attackPlayer.kbDir = Vector3.Normalize(other.transform.position - transform.position);
        attackPlayer.Attack(other);
    }

    //讓animation知道要結束了
    void killself()
    {
        Destroy(gameObject);
    }

    void ShakeCamera1()
    {
        CameraController.getInstance().Shake(shakeTime, shakePower);
    }
}
