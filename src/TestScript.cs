/*
 * Setting sw makes the object move once by +5 on x over 0.1 s with an InExpo ease, after which sw
 * clears itself.
 */
using DG.Tweening;
using UnityEngine;

public class TestScript : MonoBehaviour
{
    public bool sw;
    private void FixedUpdate()
    {
        if (sw)
        {
            Move();
            sw = false;
        }
    }

    void Move()
    {
        transform.DOMove(new Vector3(5,0,0),0.1f)
            .SetEase(Ease.InExpo)
                .SetRelative();
    }

}
