/*
 * A boss mask that, while active, moves away from the player only while it is inside the camera
 * view and stops once it is off screen. Start points the child ColliderFollowTarget at the player.
 * ChangeLevel asks the scene's Level1Manager to switch to the second mask.
 */
using UnityEngine;

public class Mask1AI : MonoBehaviour
{
    public bool active;
    public float moveSpeed;

    GameObject objPlayer;

    Rigidbody2D rb;

    void Start()
    {
        objPlayer = PlayerController.getInstance().gameObject;
        GetComponentInChildren<ColliderFollowTarget>().objTarget = objPlayer;
        GetComponentInChildren<ColliderFollowTarget>().autoFollow = true;
        rb = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        if (!active)
        {
            return;
        }

        Vector3 screenPos = Camera.main.WorldToViewportPoint(transform.position);            // 推到螢幕外

        // Viewport coordinates run from 0 to 1 on screen, so a point such as (0.5, 1.2) is above
        // the view and stops movement.
        if (screenPos.x >= 0f && screenPos.x <= 1f && screenPos.y >= 0f && screenPos.y <= 1f)
        {
            LeaveTarget(objPlayer.transform.position, moveSpeed);
        }

        else
        {
            rb.velocity = Vector3.zero;
        }
    }

    void LeaveTarget(Vector3 vecTarget, float moveSpeed)
    {
        // Velocity points from the target towards this object. For example, with the player at (0,
        // 0) and the mask at (3, 4), the direction is (0.6, 0.8), scaled by moveSpeed.
        rb.velocity = Vector3.Normalize(transform.position - vecTarget) * moveSpeed;
    }

    void KillSelf()
    {
        Destroy(gameObject);
    }

    void ChangeLevel()
    {
        GameObject.Find("Level1Manager").GetComponent<Level1Manager>().ChangeMask2();
    }
}
