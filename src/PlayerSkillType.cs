/*
 * Fades each of the three skill lights toward full alpha when its skill is the player's current
 * one, and toward transparent otherwise, at 20% of the gap per frame.
 */
using Magink;
using UnityEngine;
using UnityEngine.UI;


public class PlayerSkillType : MonoBehaviour
{
    public Image[] lights;
    
    void Update()
    {

        // The SkillType values 0..2 double as indexes into lights, so lights needs at least three
        // entries in that order.
        for (int i = 0; i < 3; i++)
        {
            LightController((SkillType) i);
        }


    }

    void LightController(SkillType type)
    {
        if (PlayerController.getInstance().skillType == type)
        {
            lights[(int)type].color = Color.Lerp(lights[(int)type].color,new Color(1,1,1,1), 0.2f);
        }else
        {
            lights[(int)type].color = Color.Lerp(lights[(int)type].color, new Color(1,1,1,0), 0.2f);
        }
    }
}
