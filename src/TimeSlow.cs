/*
 * Eases game time to a stop while handwriting is on and back to full speed after. Slowing divides
 * Time.timeScale by changeSpeed each frame until it reaches 0.001 or less, then stores that value
 * and sets it to 0. Speeding up restores the stored value and multiplies by changeSpeed each frame
 * until it reaches 1. With the default 1.15, each ramp takes about 50 frames.
 */
using UnityEngine;

public class TimeSlow : MonoBehaviour
{
    public bool slowTime;
    public bool speedUpTime;
    public HandwritingContorler HWController;
    [SerializeField] private float lastScale;
    public float timeScale;
    public float changeSpeed = 1.15f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        timeScale = Time.timeScale;
        // Slowing starts only from full speed.
        if (HWController.startDrawing && !slowTime && Time.timeScale == 1)
        {
            slowTime = true;
        }else if (!HWController.startDrawing && Time.timeScale == 0)
        {
            speedUpTime = true;
        }

        if (slowTime)
        {
            SlowingTime();
        }else if (speedUpTime)
        {
            SpeededUpTime();
        }
    }

    void SlowingTime()
    {
        Time.timeScale /= changeSpeed;
        if(Mathf.Abs(Time.timeScale) <= 0.001f)
        {
            lastScale = Time.timeScale;
            Time.timeScale = 0;
            slowTime = false;
        }
    }

    void SpeededUpTime()
    {
        if (Time.timeScale == 0)
        {
            // Multiplying 0 would stay 0, so the last nonzero scale is restored first.
            Time.timeScale = lastScale;
        }

        if(Time.timeScale * changeSpeed >= 1)
        {
            // The scale is set to exactly 1 so that the full-speed check in Update matches again.
            Time.timeScale = 1;
            speedUpTime = false;
        }else{
            Time.timeScale *= changeSpeed;
        }
    }
}
