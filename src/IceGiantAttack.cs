/*
 * Damages any Enemy- or Boss-tagged collider that enters this trigger with an ice attack, knocking
 * it back away from this object.
 */
using Magink;
using UnityEngine;

public class IceGiantAttack : MonoBehaviour
{
    [SerializeField] private AttackEnemy attackEnemy;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy" || other.tag == "Boss")
        {
            // The knockback vector points from this object to the target. It is not normalized.
            Vector3 dir = other.transform.position - transform.position;
            attackEnemy.SetAttackPosition(transform.position);
            attackEnemy.SetKBDirection(new Vector2(dir.x, dir.y));
            attackEnemy.Attack(other, SkillType.ice);
        }
    }
}
