using UnityEngine;

/// <summary>
/// Keeps this object (and its collider) on objTarget while autoFollow is on.
/// </summary>
public class ColliderFollowTarget : MonoBehaviour
{
    public GameObject objTarget;
    public bool autoFollow;

    // Before the physics step, so the collider is where the target is when triggers are checked.
    void FixedUpdate()
    {
        if (autoFollow && objTarget != null)
        {
            transform.position = objTarget.transform.position;
        }
    }
}
