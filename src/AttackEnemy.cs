using UnityEngine;
using Magink;

/// <summary>
/// Damage dealer on the player's spells. A hit lands only on an Enemy or Boss whose EnemyController
/// is not already hurt, dead or disappearing, which also limits how often a lingering spell hits.
/// </summary>
public class AttackEnemy : MonoBehaviour
{
    [SerializeField]
    private float damage;

    //擊退力道，只對Enemy有效，Boss不會被擊退
    [SerializeField]
    private float kbPower;

    private Vector3 kbDir;
    //傷害數字出現的位置，沒設定就在目標身上
    private Vector3? attackPos;
    private float shakeTime;
    private float shakePower;

    public void SetDamage(float d)
    {
        damage = d;
    }

    public void SetKBDirection(Vector3 dir)
    {
        kbDir = dir;
    }

    public void SetAttackPosition(Vector3 pos)
    {
        attackPos = pos;
    }

    /// <summary>
    /// Every later hit shakes the camera this long and this hard.
    /// </summary>
    public void SetCameraShakeRef(float time, float power)
    {
        shakeTime = time;
        shakePower = power;
    }

    /// <summary>
    /// Returns whether the hit landed: hp falls by damage, the enemy goes to Hurt (Death at 0 hp),
    /// is knocked back along the set direction, and a number of the element's style shows.
    /// </summary>
    public bool Attack(Collider2D other, SkillType type)
    {
        if (other == null || (other.tag != "Enemy" && other.tag != "Boss"))
        {
            return false;
        }
        EnemyController enemy = other.GetComponentInParent<EnemyController>();
        // Hurt, Death and Disappear come last in CharacterState.
        if (enemy == null || enemy.state >= CharacterState.Hurt)
        {
            return false;
        }
        enemy.hp -= damage;
        enemy.state = enemy.hp <= 0 ? CharacterState.Death : CharacterState.Hurt;
        Rigidbody2D body = enemy.GetComponent<Rigidbody2D>();
        if (other.tag == "Enemy" && body != null)
        {
            body.velocity = Vector2.zero;
            body.AddForce(new Vector2(kbDir.x, kbDir.y).normalized * kbPower);
        }
        if (shakePower > 0)
        {
            CameraController.getInstance().Shake(shakeTime, shakePower);
        }
        NumberManager.getInstance().GeneratorNumber((int)damage, attackPos ?? other.transform.position, kbDir, (int)type + 1);
        return true;
    }
}
