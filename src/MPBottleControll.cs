/*
 * Runs one ink bottle in the HUD for its inkType. Each frame it adjusts the bottle's scale, glow
 * and draw order for ultra use or skill selection. It locks or unlocks the bottle from the
 * player's matching cant-use timer and reads that ink's current MP. FixedUpdate eases the ink fill
 * toward currentMP / maxMP, with maxMP read once in Start.
 */
using DG.Tweening;
using Magink;
using UnityEngine;
using UnityEngine.UI;

public class MPBottleControll : MonoBehaviour
{
    public SkillType inkType;
    public Image ink;
    [SerializeField] private Image mLight;
    [SerializeField] private Animator lockAnim;
   
    private float maxMP;
    private float currentMP;
    private float fillAmount;
    [SerializeField] private Button myButton;
    public bool enable = true;
    
    void Start()
    {
        maxMP = PlayerController.getInstance().maxMP;
        
    }

    // Update is called once per frame
    void Update()
    {
        //使用大絕時，所有血瓶漸隱
        if (PlayerController.getInstance().ultraSkillType != SkillType.nothing)
        {
            // Lerp at 0.2 per frame moves 20% of the remaining gap. From 0.95, the scale goes 0.9,
            // then 0.86, and settles near 0.7.
            transform.localScale = Vector3.Lerp(transform.localScale,new Vector3(0.7f,0.7f,1),0.2f) ;
            mLight.color = Color.Lerp(mLight.color , new Color(1,1,1,0), 0.2f);
        }else if (enable)
        {
            //類型對上血瓶改變狀態
            if (PlayerController.getInstance().skillType == inkType)
            {
                // Sibling index 0 makes the selected bottle render first among its siblings.
                transform.SetSiblingIndex(0);
                transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0.95f,0.95f,1), 0.2f);
                mLight.color = Color.Lerp(mLight.color, new Color(1,1,1,1), 0.2f);
            }else
            {
                transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0.7f,0.7f,1), 0.2f);
                mLight.color = Color.Lerp(mLight.color, new Color(1,1,1,0), 0.2f);
            }
        }


        switch (inkType)
        {
            case SkillType.fire:
                // The enable check makes LockBottle and UnLockBottle run only on a change of
                // state, not every frame.
                if(PlayerController.getInstance().fFireMpCantUseTime > 0 && enable){
                    LockBottle();
                }else if(PlayerController.getInstance().fFireMpCantUseTime <= 0 && !enable){
                    UnLockBottle();
                }
                currentMP = PlayerController.getInstance().fireMP;
                break;

            case SkillType.ice:
                if(PlayerController.getInstance().fIceMpCantUseTime > 0 && enable){
                    LockBottle();
                }else if(PlayerController.getInstance().fIceMpCantUseTime <= 0 && !enable){
                    UnLockBottle();
                }
                currentMP = PlayerController.getInstance().iceMP;
                break;

            case SkillType.lightning:
                if(PlayerController.getInstance().fLightningMpCantUseTime > 0 && enable){
                    LockBottle();
                }else if(PlayerController.getInstance().fLightningMpCantUseTime <= 0 && !enable){
                    UnLockBottle();
                }
                currentMP = PlayerController.getInstance().lightningMP;
                break;
        }
        
    }

    void FixedUpdate()
    {
        // With currentMP 40 and maxMP 100, the target is 0.4, and the fill moves 10% of the gap
        // per fixed step.
        fillAmount = currentMP / maxMP;
        if(ink.fillAmount != fillAmount)
        {
            ink.fillAmount = Mathf.Lerp(ink.fillAmount , fillAmount , 0.1f);
        }
    }

    public void LockBottle()
    {
        // A locked bottle moves to sibling index 2, and its button stops receiving clicks until
        // UnLockBottle.
        transform.SetSiblingIndex(2);
        enable = false;
        lockAnim.SetBool("lock", true);
        myButton.enabled = false;
    }

    public void UnLockBottle()
    {
        enable = true;
        lockAnim.SetBool("lock", false);
        myButton.enabled = true;
    }
}
