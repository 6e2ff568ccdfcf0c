/*
 * Chains lightning between enemies. Each bolt waits up to detectionTime for an Enemy or Boss that
 * is neither hurt nor dead. It attacks the first such target, adds a spark and marks itself
 * spelled, then spawns a new bolt at the target chainTime later with the counter raised by one.
 * Bolts show their line once and then fade each frame. A non-first bolt that finds nothing is
 * destroyed, and every bolt is destroyed after lifeTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DigitalRuby.LightningBolt;

public class LightningBlotController : MonoBehaviour
{
    //閃電轉彎的次數計數器
    public int lightningCounter;
    //閃電的存活時間
    public float lifeTime;
    //確認是否第一次被施放
    public bool spelled;
    //確認是否產生了閃電
    public bool isTrigger;
    //是否為第一條閃電(對於敵對閃電來說，設為true會消失不見)。
    public bool isFirst;
    //閃電目標敵人
    public GameObject target;
    //閃電終點的雷光特效
    public GameObject lightningEnd;
    //閃電轉彎的effect
    private GameObject lightningBolt;
    //雷光產生器
    private GameObject sparkPrefab;
    //被雷光所生成的謎樣電光源
    private GameObject spark;
    //電擊轉彎延遲時間。
    public float chainTime;
    //一條閃電慢慢由亮到暗所需的時間
    public float alphaReduceValue;
    //偵測敵人的時間。
    public float detectionTime;
    //玩家開始施放閃電的時間。
    private float startTime;

    private LineRenderer lineRenderer;
    private AttackEnemy attackEnemy;
    private Color lineColor = Color.white;
    private float alpha = 1f;
    // Start is called before the first frame update
    void Start()
    {
        lightningBolt = Resources.Load<GameObject>("Prefab/Player/LightningBolt");
        sparkPrefab = Resources.Load<GameObject>("Prefab/Player/Spark");
        spelled = false;
        isTrigger = false;
        target = null;
        // The pending chain coroutine dies with the object, so the chain continues only when
        // chainTime is shorter than lifeTime.
        GameObject.Destroy(this.gameObject, lifeTime);
        lineRenderer = GetComponent<LineRenderer>();
        attackEnemy = GetComponent<AttackEnemy>();
        startTime = Time.time;
        lineRenderer.sortingLayerName = "Skill";
    }

    // Update is called once per frame
    void Update()
    {
        if (spelled)
        {
            if (!isTrigger)
            {
                ShowLightningBolt();
            }

            ReduceLineAlpha();
        }
        else
        {
            /*加入檢查敵人的判定。
                判斷距離施放多久沒有觸發敵人actived，如果超過偵測的秒數Destroy()。*/
            if (Time.time - startTime > detectionTime)
            {
                // Only the first bolt still shows and fades without a target, so it appears even
                // on a miss.
                if (isFirst)
                {
                    if (!isTrigger)
                    {
                        ShowLightningBolt();
                    }

                    ReduceLineAlpha();
                }
                else if (!isFirst)
                {
                    GameObject.Destroy(this.gameObject);
                }
            }
            
        }

        
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (spelled)
        {
            //施放者不會觸發兩次的攻擊。
            return;
        }

        // Hits count only within detectionTime of Start.
        if(Time.time - startTime > detectionTime)
        {
            return;
        }

        if (other.tag == "Enemy" || other.tag == "Boss")
        {
            // An enemy that is already hurt or dead is ignored, so the bolt keeps waiting for
            // another target.
            if (other.GetComponentInParent<EnemyController>().state == Magink.CharacterState.Hurt
                || other.GetComponentInParent<EnemyController>().state == Magink.CharacterState.Death)
            {
                return;
            }
            this.target = other.gameObject;
            this.lightningEnd.transform.position = target.transform.position;
            attackEnemy.SetKBDirection(lightningEnd.transform.position - this.transform.position);
            attackEnemy.SetAttackPosition(lightningEnd.transform.position);
            attackEnemy.Attack(other, Magink.SkillType.lightning);

            spark = GameObject.Instantiate(sparkPrefab);
            spark.transform.position = other.transform.position;
            spark.transform.GetChild(0).position = other.transform.position - new Vector3(0f, 0.5f, 0f);
            
            GameObject.Destroy(spark, 1.5f);

            this.spelled = true;
            // Counters below 4 keep chaining, so a chain started at 0 has at most five bolts
            // (counters 0 to 4).
            if (lightningCounter < 4)
            {
                StartCoroutine(GenLightningBolt());
            }
        }
    }

    IEnumerator GenLightningBolt()
    {
        yield return new WaitForSeconds(chainTime);
        GameObject newBolt = GameObject.Instantiate(lightningBolt, target.transform.position, this.transform.rotation);
        // This is set before the new bolt's Start runs, and Start leaves the counter alone, so the
        // increment carries down the chain; isFirst is not set here and keeps the prefab's value.
        newBolt.GetComponent<LightningBlotController>().lightningCounter = this.lightningCounter;
        newBolt.GetComponent<LightningBlotController>().lightningCounter++;
    }

    /// <summary>
    /// 讓閃電漸暗。
    /// </summary>
    private void ReduceLineAlpha()
    {
        // Alpha falls by alphaReduceValue per second; with 2, the line is fully transparent after
        // 0.5 s.
        alpha -= Time.deltaTime * alphaReduceValue;
        lineColor = new Color(1f, 1f , 1f, alpha);
        lineRenderer.startColor = lineColor;
        lineRenderer.endColor = lineColor;
    }

    /// <summary>
    /// 讓閃電由虛線變成實線。
    /// </summary>
    private void ShowLightningBolt()
    {
        this.GetComponent<LightningBoltScript>().Trigger();
        // The flag stops Update from triggering the bolt again on later frames.
        this.isTrigger = true;
    }
}
