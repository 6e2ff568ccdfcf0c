/*
 * Moves a projectile along its own local right axis at moveSpeed and gives its damage and a
 * knockback direction to the sibling AttackPlayer. It destroys itself after a successful hit or
 * when lifeTime runs out.
 */
using UnityEngine;

public class BulletController : MonoBehaviour
{
    [HideInInspector]
    public float damage;
    [HideInInspector]
    public float moveSpeed;
    [HideInInspector]
    public float lifeTime;

    void Start()
    {
        Destroy(gameObject, lifeTime);
        GetComponent<AttackPlayer>().damage = damage;
        // Knockback is the unit vector of the Z rotation, the same way the bullet travels. For
        // example, 90 degrees gives (0, 1).
        GetComponent<AttackPlayer>().kbDir = new Vector2(Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad));
        GetComponent<TrailRenderer>().sortingLayerName = "Skill";
    }

    void Update()
    {
        transform.Translate(Vector3.right * Time.deltaTime * moveSpeed);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (GetComponent<AttackPlayer>().Attack(other))
        {
            killself();
        }
    }

    void killself()
    {
        Destroy(gameObject);
    }
}
