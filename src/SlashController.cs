/*
 * A slash effect that takes its knockback direction from its own Z rotation and passes it, with
 * the damage, to AttackPlayer. It flips the sprite vertically when that direction points left.
 */
using UnityEngine;

public class SlashController : MonoBehaviour
{
    [HideInInspector]
    public float damage;

    AttackPlayer attackPlayer;
    Vector2 kbDir;
    SpriteRenderer sprite;

    void Start()
    {
        // For example, a rotation of 180 degrees gives (-1, 0), which makes Update set flipY.
        kbDir = new Vector2(Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad));
        attackPlayer = GetComponent<AttackPlayer>();
        sprite = GetComponentInChildren<SpriteRenderer>();
        attackPlayer.damage = damage;
        attackPlayer.kbDir = kbDir;
    }

    void Update()
    {
        if (kbDir.x > 0)
        {
            sprite.flipY = false;
        }

        else if (kbDir.x < 0)
        {
            sprite.flipY = true;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Attacks every collider it touches and, unlike a bullet, stays alive after a hit.
        attackPlayer.Attack(other);
    }

    //讓animation知道要結束了
    void killself()
    {
        Destroy(gameObject);
    }
}
