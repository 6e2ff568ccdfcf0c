/*
 * Eases the HP bar's x scale toward the player's current hp divided by the maxHP read in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPBarControll : MonoBehaviour
{
    public float maxHp;
    public float hpBarScale_X;
    public Vector3 currentScale;
    // Start is called before the first frame update
    void Start()
    {
        maxHp = PlayerController.getInstance().maxHP;
        hpBarScale_X = PlayerController.getInstance().hp / maxHp;
        
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        currentScale = GetComponent<RawImage>().rectTransform.localScale;
        // maxHP is read only once, in Start. With hp 30 and maxHp 100, the target scale is 0.3.
        hpBarScale_X = PlayerController.getInstance().hp / maxHp;
        if(currentScale.x != hpBarScale_X)
        {
            // Each fixed step closes half the gap. From 1 toward 0.3, the scale goes 1, then 0.65,
            // then 0.475.
            currentScale.x = Mathf.Lerp(currentScale.x , hpBarScale_X , 0.5f);
            GetComponent<RawImage>().rectTransform.localScale = currentScale;
        }
    }
}
