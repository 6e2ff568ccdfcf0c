using UnityEngine;

/// <summary>
/// Damage dealer on enemy attacks. The ice shield takes a hit before the player does. While enabled
/// it also attacks whatever enters its own trigger, for attackers with no trigger code of their own
/// (the level 2 boss dash, the level 3 shadows); keep it disabled where a script calls Attack.
/// </summary>
public class AttackPlayer : MonoBehaviour
{
    public float damage;
    public Vector3 kbDir;

    /// <summary>
    /// Returns whether something was hit: the shield (tag IceShield) always takes it, the player
    /// (tag Player, when no shield stands round it) as PlayerController.GetHurt reports; anything else is no hit.
    /// </summary>
    public bool Attack(Collider2D other)
    {
        if (other.tag == "IceShield")
        {
            return other.GetComponentInParent<IceShield>().GetHurt(damage, kbDir);
        }
        // Behind a standing shield the player is not reached: the shield's own contact takes the hit.
        if (other.tag == "Player" && PlayerController.getInstance().iceShielding == null)
        {
            return PlayerController.getInstance().GetHurt(damage, kbDir);
        }
        return false;
    }

    // Trigger messages reach disabled behaviours too, hence the check.
    void OnTriggerEnter2D(Collider2D other)
    {
        if (enabled)
        {
            Attack(other);
        }
    }
}
