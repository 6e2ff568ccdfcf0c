/*
 * Fades the image in to full alpha when handwriting starts and out when it stops, each over 0.5 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ImageController : MonoBehaviour
{
    [SerializeField] private Image myImg;
    [SerializeField] private HandwritingContorler HWController;
    private bool first = true;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The first flag turns the drawing state into edges, so one tween starts per change
        // instead of one per frame.
        if (HWController.startDrawing && first)
        {
            first = false;
            ChangeAlphaValue(1, 0.5f);
        }
        else if (!HWController.startDrawing && !first)
        {
            first = true;
            ChangeAlphaValue(0, 0.5f);
        }
    }

    public void ChangeAlphaValue(float a , float t)
    {
        // Keeps the current RGB and tweens only alpha. The tween runs in DOTween's normal update
        // loop.
        myImg.DOColor(new Color(myImg.color.r, myImg.color.g, myImg.color.b, a), t).SetUpdate(UpdateType.Normal);
    }
}
