/*
 * Fades a light sprite in, pulses its alpha between fMinBright and 1 while lit, and fades it out.
 * StartGlow raises it to full and only then turns the pulse on. UnGlow cancels all of that and
 * fades the sprite to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LightController : MonoBehaviour
{

    [SerializeField] SpriteRenderer spriteLight;
    [SerializeField] float fMinBright;
    [SerializeField] float fFlowSec;
    [SerializeField] bool bIsLight;

    // Update is called once per frame
    void Update()
    {
        if (bIsLight)
        {
            // A new tween starts only when alpha sits exactly on an end value, which a finished
            // DOColor leaves it at.
            if (spriteLight.color.a == 1)
            {
                spriteLight.DOColor(new Color(1, 1, 1, fMinBright), fFlowSec);
            }
            else if (spriteLight.color.a == fMinBright)
            {
                spriteLight.DOColor(new Color(1, 1, 1, 1), fFlowSec);
            }
        }
    }

    public void StartGlow()
    {
        StartCoroutine(Glow());
    }

    IEnumerator Glow()
    {
        spriteLight.DOColor(new Color(1, 1, 1, 1), 1f);
        yield return new WaitForSeconds(1f);
        bIsLight = true;
    }

    public void UnGlow()
    {
        bIsLight = false;
        // A pending Glow or pulse would light it again.
        StopAllCoroutines();
        spriteLight.DOKill();
        spriteLight.DOColor(new Color(1, 1, 1, 0), 1f);
    }
}
