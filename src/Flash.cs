/*
 * Lightning hit effect that damages whatever enters its trigger; only Enemy and Boss targets get a
 * knockback direction, which points away from the effect.
 */
using UnityEngine;

public class Flash : MonoBehaviour
{
    private AttackEnemy attackEnemy;
    
    void Start()
    {
        attackEnemy = GetComponent<AttackEnemy>();
    }

    void Update()
    {
        
    }

    public void KillSelf()
    {
        GameObject.Destroy(gameObject);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
		if (other.tag == "Enemy" || other.tag == "Boss") {
	        attackEnemy.SetKBDirection(other.transform.position - this.transform.position);
		}
        attackEnemy.Attack(other, Magink.SkillType.lightning);
    }
}
