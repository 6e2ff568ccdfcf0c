using System.Collections;
using UnityEngine;

/// <summary>
/// Sits beside a SpriteRenderer and makes it blink (alpha down and back) for a moment, e.g. when hit.
/// </summary>
public class SpriteTwinkling : MonoBehaviour
{
    [SerializeField]
    private int times = 3;

    [SerializeField]
    private float interval = 0.05f;

    //閃爍時的透明度比例
    [SerializeField]
    private float twinkleAlpha = 0.3f;

    private SpriteRenderer sprite;
    private Color color;
    private bool twinkling;

    /// <summary>
    /// Restarts the blink when called again; the colour from before the first blink is restored.
    /// </summary>
    public void StartTwinkling()
    {
        if (sprite == null)
        {
            sprite = GetComponent<SpriteRenderer>();
        }
        if (!twinkling)
        {
            color = sprite.color;
        }
        StopAllCoroutines();
        StartCoroutine(IETwinkling());
    }

    IEnumerator IETwinkling()
    {
        twinkling = true;
        Color faded = new Color(color.r, color.g, color.b, color.a * twinkleAlpha);
        for (int i = 0; i < times; i++)
        {
            sprite.color = faded;
            yield return new WaitForSeconds(interval);
            sprite.color = color;
            yield return new WaitForSeconds(interval);
        }
        twinkling = false;
    }
}
