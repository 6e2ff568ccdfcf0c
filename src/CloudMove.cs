/*
 * Drifts a cloud sprite sideways at a signed speed and recycles it in one of two ways. Deep clouds
 * wrap: once past endPos they jump back to startPos, and SetStartAndEndPos orders those two by the
 * sign of the speed. Light clouds count down a lifetime. ResetLightCloud then fades them out,
 * rerolls speed, scale and position inside the area set by Level2Manager's light cloud points, and
 * fades them back in. Disappear stops all of this, fades the sprite out and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CloudMove : MonoBehaviour
{
    [SerializeField] private bool isLightCloud;
    [SerializeField] private float minLifeTime;
    [SerializeField] private float maxLifeTime;
    [SerializeField] private float minMoveSpeed;
    [SerializeField] private float maxMoveSpeed;
    [Tooltip("this obj's scale = 2.5 * (minScale ~ 1)")]
    [SerializeField] private float minScale;
    [SerializeField] private SpriteRenderer sprite;

    /// <summary>
    /// Once Disappear sets this, no further resets start and a pending reset skips its
    /// reappearance.
    /// </summary>
    private bool kill;
    private Vector3 startPos = Vector3.zero;
    private Vector3 endPos = Vector3.zero;
    private float changeAlphaTime = 2f;
    private float alpha = 50f;
    private float fMoveSpeed;
    private float lifeTime;

    // Update is called once per frame
    void Update()
    {
        // Moves along local x, so a negative speed moves the cloud left.
        transform.Translate(Time.deltaTime * fMoveSpeed * Vector3.right);

        if (!kill)
        {
            if (!isLightCloud)
            {
                ResetDeepCloudPos();
            }
            else
            {
                // lifeTime starts at zero, so a light cloud resets on its first frame. The
                // coroutine sets a new lifeTime before its first yield, so Update does not start
                // it again on the next frame.
                if (lifeTime > 0)
                {
                    lifeTime -= Time.deltaTime;
                }
                else if (lifeTime <= 0)
                {
                    StartCoroutine("ResetLightCloud");
                }
            }
        }
    }

    public void SetMoveSpeed(float s)
    {
        fMoveSpeed = s;
    }

    /// <summary>
    /// Must follow SetMoveSpeed, because the sign decides which end is the start. A speed of 0
    /// takes the else branch.
    /// </summary>
    public void SetStartAndEndPos(Vector3 st, Vector3 ed)
    {
        if (fMoveSpeed > 0)
        {
            startPos.x = st.x;
            endPos.x = ed.x;
        }
        else
        {
            startPos.x = ed.x;
            endPos.x = st.x;
        }
    }

    void ResetDeepCloudPos()
    {
        if (fMoveSpeed > 0)
        {
            // The jump keeps y but sets z to zero.
            if (transform.position.x > endPos.x)
                transform.position = new Vector3(startPos.x, transform.position.y);
        }
        else if (fMoveSpeed < 0)
        {
            if (transform.position.x < endPos.x)
                transform.position = new Vector3(startPos.x, transform.position.y);
        }
    }

    /// <summary>
    /// 淺雲消失，改變速度、大小，再出現
    /// </summary>
    IEnumerator ResetLightCloud()
    {
        sprite.DOColor(new Color(1f, 1f, 1f, 0f), changeAlphaTime);

        lifeTime = Random.Range(minLifeTime, maxLifeTime);

        yield return new WaitForSeconds(changeAlphaTime);

        if (!kill)
        {

            fMoveSpeed = 0;
            // Rerolls until the absolute speed reaches minMoveSpeed; minMoveSpeed must be below
            // maxMoveSpeed for the loop to end.
            while (Mathf.Abs(fMoveSpeed) < minMoveSpeed)
            {
                fMoveSpeed = Random.Range(-maxMoveSpeed, maxMoveSpeed);
            }

            // With minScale 0.4 and a roll of 0.7, the scale is 0.7 * 2.5 = 1.75.
            float scale = Random.Range(minScale, 1) * 2.5f;
            transform.localScale = new Vector3(scale, scale, 1f);

            Vector3 pos = Vector3.zero;
            // Point 0 gives the left and top edges, point 2 the right and bottom edges.
            pos.x = Random.Range(Level2Manager.getInstance().lightCloudGenPoint[0].position.x, Level2Manager.getInstance().lightCloudGenPoint[2].position.x);
            pos.y = Random.Range(Level2Manager.getInstance().lightCloudGenPoint[2].position.y, Level2Manager.getInstance().lightCloudGenPoint[0].position.y);
            pos.z = Random.Range(-2f, 0f);
            transform.position = pos;

            // Fades back to alpha 50/255, about 0.2.
            sprite.DOColor(new Color(1f, 1f, 1f, alpha / 255), changeAlphaTime);
        }
    }

    public void Disappear()
    {
        kill = true;
        // Stopping by name works because the coroutine was started by name. DOKill drops any
        // running fade before the final fade-out.
        StopCoroutine("ResetLightCloud");
        sprite.DOKill();

        sprite.DOColor(new Color(1f, 1f, 1f, 0f), changeAlphaTime);
        Destroy(gameObject, changeAlphaTime + 0.5f);
    }
}
