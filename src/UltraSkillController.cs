/*
 * Starts the player's ultra skill once for each time the ultra flag turns on. Fire collects every
 * Enemy or Boss on screen and parents a fireSign instance to each one. Lightning calls
 * SpellLightningUltraSkill. start blocks repeats until the flag turns off.
 */
using System.Collections.Generic;
using Magink;
using UnityEngine;

public class UltraSkillController : MonoBehaviour
{
    private bool start; 
    [SerializeField] GameObject fireSign;
    private List<GameObject> enemys = new List<GameObject>();
    // Update is called once per frame
    void Update()
    {
        if (PlayerController.getInstance().ultra && !start)
        {
            switch (PlayerController.getInstance().ultraSkillType)
            {
                case SkillType.fire:
                    start = true;
                    SpellFireUltraSkill();
                    break;
                case SkillType.ice:
                    // Ice and unknown types leave start false, so this switch runs again every
                    // frame while ultra is on, and the default case logs each time.
                    break;
                case SkillType.lightning:
                    start = true;
                    SpellLightningUltraSkill();
                    break;
                default:
                    Debug.Log("Spell ultra skill but dont have type.");
                    break;
            }
        }

        if (!PlayerController.getInstance().ultra)
        {
            start = false;
        }
    }

    #region - SpellLightningUltraSkill -
    public void SpellLightningUltraSkill()
    {
    }
    #endregion
    #region - SpellFireUltraSkill -
    public void SpellFireUltraSkill()
    {
        FindEnemysInScreen();
        DrawFireSign();
    }

    private void FindEnemysInScreen()
    {
        //檢查小怪
        GameObject[] enemysInScene = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (var enemy in enemysInScene)
        {
            Vector3 screenPoint = Camera.main.WorldToViewportPoint(enemy.transform.position);
            // The object's position must lie within the viewport's 0..1 range on both axes. An
            // enemy whose center is off screen is skipped even if part of it shows.
            if (screenPoint.x >= 0 && screenPoint.x <= 1 && screenPoint.y >= 0 && screenPoint.y <= 1)//物體在畫面內
            {
                enemys.Add(enemy);
            }
        }
        //檢查Boss
        GameObject[] bossInScene = GameObject.FindGameObjectsWithTag("Boss");
        foreach (var boss in bossInScene)
        {
            Vector3 screenPoint = Camera.main.WorldToViewportPoint(boss.transform.position);
            if (screenPoint.x >= 0 && screenPoint.x <= 1 && screenPoint.y >= 0 && screenPoint.y <= 1)//物體在畫面內
            {
                enemys.Add(boss);
            }
        }
    }

    private void DrawFireSign()
    {
        foreach (var enemy in enemys)
        {
            var sign = Instantiate(fireSign,enemy.transform.position,enemy.transform.rotation) as GameObject;
            // Parenting makes the sign follow the enemy and lets FireUltraExplode target it.
            sign.transform.parent = enemy.transform;
        }
        
        // Clearing the list keeps the next cast from reusing old targets.
        enemys.Clear();
    }
    #endregion

}
