/*
 * Spawns pooled bubble sprites at random points inside an ellipse while a boil phase is on, and
 * passes anything entering its trigger to AttackPlayer. Start builds the pool and a weighted table
 * of bubble types. IEBoilWater places the effect, shows it and ends the phase after a delay.
 * BoilWater turns spawning and sound on, so bubbles appear only between a BoilWater call and the
 * end of that delay. BackToPool returns this object to its own pool and stops the sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleManager : MonoBehaviour
{
    public ObjectPoolController bubblePool;
    public int[] Count;
    public Vector3 poolPos;
    public Vector2 size;
    public bool showSize;
    public float damage;
    GameObject objBubble;
    ObjectOfPool objectOfPool;
    AttackPlayer attackPlayer;
    /// <summary>
    /// Maps each pool slot to a bubble type, so a uniform index picks type t with weight Count[t];
    /// Count {2,1,0,3} gives [0,0,1,3,3,3].
    /// </summary>
    int[] RandToNo;
    int bubbleSum = 0;
    bool boilWater;
    AudioSource mAudio;

    void Start()
    {
        mAudio = GetComponent<AudioSource>();
        objectOfPool = GetComponent<ObjectOfPool>();
        objBubble = Resources.Load<GameObject>("Prefab/Level2/Enemy/Bubble");
        attackPlayer = GetComponent<AttackPlayer>();
        GetComponent<AttackPlayer>().damage = damage;

        // Only the first four Count entries are summed, so Count needs at least four.
        for (int i = 0; i < 4; i++)
            bubbleSum += Count[i];

        bubblePool.GenerateObjectWithComponent(objBubble, bubbleSum, poolPos, "Animator");
        RandToNo = new int[bubbleSum];
        int n = 0;
        int last = 0;
        int max = 0;
        while (n < bubbleSum)
        {
            // Moves past types that are full, and also past types whose count is zero.
            while (max == Count[last])
            {
                last++;
                max = 0;
            }
            RandToNo[n] = last;
            n++;
            max++;
        }
    }

    void FixedUpdate()
    {
        // Spawns at most one bubble per physics step, and none once the pool is empty.
        if (boilWater && bubblePool.objectPool.Count != 0)
        {
            ObjectOfPool obj = bubblePool.GetObject();
            Animator ani = obj.component as Animator;
            ani.SetInteger("No", RandToNo[Random.Range(0, bubbleSum)]);
            Vector2 rand = Random.insideUnitCircle;
            // Scaling a unit-disc point by size keeps bubbles inside an ellipse with half-axes
            // size.x and size.y.
            obj.transform.localPosition = new Vector2(rand.x * size.x, rand.y * size.y);

            ani.SetTrigger("Show");
        }
    }

    void OnDrawGizmos()
    {
        if (showSize)
        {
            // Draws the same ellipse in the Scene view as 360 one-degree segments; oldAngle and
            // oldRay hold x and y coordinates.
            float oldAngle = transform.position.x + size.x * Mathf.Cos(-Mathf.PI);
            float oldRay = transform.position.y + size.y * Mathf.Sin(-Mathf.PI);
            for (int i = -179; i <= 180; i++)
            {
                float newAngle = transform.position.x + size.x * Mathf.Cos(i * Mathf.PI / 180f);
                float newRay = transform.position.y + size.y * Mathf.Sin(i * Mathf.PI / 180f);

                Debug.DrawLine(new Vector2(newAngle, newRay), new Vector2(oldAngle, oldRay), Color.blue);
                oldAngle = newAngle;
                oldRay = newRay;
            }
        }
    }

    public IEnumerator IEBoilWater(Vector3 pos, float time)
    {
        transform.position = pos;
        GetComponent<Animator>().SetTrigger("Show");
        yield return new WaitForSeconds(time);
        boilWater = false;
        GetComponent<Animator>().SetTrigger("Back");
    }

    public void BoilWater()
    {
        boilWater = true;
        mAudio.Play();
    }

    public void BackToPool()
    {
        objectOfPool.GoBackPool();
        mAudio.Stop();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        attackPlayer.Attack(other);
    }
}
