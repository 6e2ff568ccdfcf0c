/*
 * Scrolls the RawImage material's main texture offset by flowSpeed every fixed step. When an axis
 * has drifted more than 1 from startOffset, it pulls that axis back by 1 and rebases startOffset,
 * so the offset stays small while the texture appears to move continuously.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPBarFlow : MonoBehaviour
{
    public Vector2 offset;
    public Vector2 startOffset;
    public Vector2 flowSpeed = Vector2.zero;
    // Start is called before the first frame update
    void Start()
    {
        startOffset = GetComponent<RawImage>().material.GetTextureOffset("_MainTex");
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        offset = GetComponent<RawImage>().material.GetTextureOffset("_MainTex");
        
        // For example, with a start of 0 and an x speed of 0.3, the offset reads 0.3, 0.6, 0.9,
        // then 1.2. At 1.2 it wraps to 0.2, and the step then writes 0.5.
        if ( Mathf.Abs(startOffset.x - offset.x) > 1)
        {
            GetComponent<RawImage>().material.SetTextureOffset("_MainTex", offset - new Vector2(1, 0));
            startOffset.x = GetComponent<RawImage>().material.GetTextureOffset("_MainTex").x;
            // The local offset is updated so that the y check and the final write build on the
            // wrapped x.
            offset.x = startOffset.x;
        }
        if ( Mathf.Abs(startOffset.y - offset.y) > 1)
        {
            GetComponent<RawImage>().material.SetTextureOffset("_MainTex", offset - new Vector2(0, 1));
            startOffset.y = GetComponent<RawImage>().material.GetTextureOffset("_MainTex").y;
            offset.y = startOffset.y;
        }

        GetComponent<RawImage>().material.SetTextureOffset("_MainTex", offset + flowSpeed);
    }
}
