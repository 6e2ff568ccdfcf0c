/*
 * Spins its transform by speed degrees each physics step while rotate is set. Once rotate is
 * cleared, speed eases 10% toward zero per step and reaches zero from -0.1 after about 22 steps.
 */
using UnityEngine;

public class TaiChiRotate : MonoBehaviour
{
    public bool rotate;
    public float speed;

    void FixedUpdate()
    {
        if (rotate)
        {
            transform.Rotate(0, 0, speed);
            
        }
        else if (!rotate && speed != 0)
        {
            speed = Mathf.Lerp(speed, 0, 0.1f);
            if (Mathf.Abs(speed) <= 0.01)
            {
                speed = 0;
            }
            
        }
    }
}
