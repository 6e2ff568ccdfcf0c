/*
 * Drives a button's cooldown fill from the player's dash. When a dash is seen, the timer is set to
 * dashTime and counts down by frame time. The image fill shows 1 minus the time left.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonCoolDown : MonoBehaviour
{
    [SerializeField] private Image buttonImg;
    [SerializeField] private float coolDownTime;
    private bool first;

    // Update is called once per frame
    void Update()
    {
        if (coolDownTime <= 0 && first)
        {
            coolDownTime = 0;
            first = false;
        }else if (coolDownTime != 0)
        {
            coolDownTime -= Time.deltaTime;
        }

        // The first flag makes the timer load once per dash. After it runs out and first clears, a
        // dash that is still active loads it again.
        if (PlayerController.getInstance().dash && !first)
        {
            first = true;
            coolDownTime = PlayerController.getInstance().dashTime;
        }

        // Image.fillAmount is clamped to 0..1, so a dashTime above 1 leaves the image empty until
        // less than a second remains. For example, 0.4 s left gives a fill of 0.6.
        buttonImg.fillAmount = 1-coolDownTime;
    }
}
