/*
 * Runs the lightning ultra's targeting area. StartLightningUltraSkill shows the area image and
 * opens a time window that ends at ultraEndTime. While the window is open and a finger is down,
 * Update spawns one lightning prefab every spellIntervalTime near the tracked touch point, shaking
 * the camera each time. The pointer handlers keep touchPos in world space. Once the window closes,
 * Update hides the image and clears press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CastLightningUltraArea : MonoBehaviour
    , IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    #region - 單例 -
    private static CastLightningUltraArea mCastLightningUltraArea;

    /// <summary>
    /// Finds the instance lazily on first call and caches it. If none exists in the scene, it logs
    /// an error and returns null, so callers get null back.
    /// </summary>
    public static CastLightningUltraArea getInstance()
    {
        if (mCastLightningUltraArea == null)
        {
            mCastLightningUltraArea = FindObjectOfType<CastLightningUltraArea>();
            if (mCastLightningUltraArea == null)
            {
                Debug.LogError("CastLightningUltraArea doesn't has CastLightningUltraArea Script");
            }
        }
        return mCastLightningUltraArea;
    }
    #endregion

    [SerializeField] private GameObject lightningUltraSkill;
    [SerializeField] private UnityEngine.UI.Image img;
    [SerializeField] private float randRange;
    private Vector2 randPos;
    
    private bool press;
    private Vector3 touchPos;
    private float ultraStartTime;
    public float ultraEndTime;
    [SerializeField] private float spellIntervalTime;

    [SerializeField] private float shakeDura;
    [SerializeField] private float shakePow;

    // Start is called before the first frame update
    void Start()
    {
        img.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        // At most one bolt spawns per frame. With spellIntervalTime 0.2, a held touch gets one
        // bolt roughly every 0.2 s, which is slower at low frame rates.
        if (Time.time - ultraStartTime > spellIntervalTime && press)
        {
            SpellLightningUltra(touchPos);
            // The next interval is measured from now. Because StartLightningUltraSkill also sets
            // ultraStartTime, the first bolt comes one interval after the skill starts.
            ultraStartTime = Time.time;
        }
        

        // Clearing press here means a finger still held when the window ends stops spawning bolts.
        // A new OnPointerDown sets press again.
        if (Time.time >= ultraEndTime)
        {
            img.enabled = false;
            press = false;
        }
    }

    public virtual void OnPointerDown(PointerEventData ped)
    {
        press = true;
        // z = 3 is the distance in front of the camera used by ScreenToWorldPoint. With a
        // perspective camera, this sets where the screen point lands in the world.
        touchPos = new Vector3(ped.position.x,ped.position.y,3);
        touchPos = Camera.main.ScreenToWorldPoint(touchPos);
    }

    public virtual void OnDrag(PointerEventData ped)
    {
        touchPos = new Vector3(ped.position.x,ped.position.y,3);
        touchPos = Camera.main.ScreenToWorldPoint(touchPos);
    }

    public virtual void OnPointerUp(PointerEventData ped)
    {
        press = false;
        touchPos = new Vector3(ped.position.x,ped.position.y,3);
        touchPos = Camera.main.ScreenToWorldPoint(touchPos);
    }

    public void StartLightningUltraSkill()
    {
        img.enabled = true;
        ultraStartTime = Time.time;
        // For example, a start at 10 s with lightningUltraDuration 5 gives ultraEndTime 15.
        ultraEndTime = PlayerController.getInstance().lightningUltraDuration + ultraStartTime;
    }

    private void SpellLightningUltra(Vector3 pos)
    {
        // Picks a random offset within a circle of radius randRange. Only x and y are shifted, so
        // the bolt keeps the touch point's z.
        randPos = Random.insideUnitCircle * randRange;
        pos += new Vector3(randPos.x,randPos.y,0);
        CameraController.getInstance().Shake(shakeDura,shakePow);
        Instantiate(lightningUltraSkill,pos,transform.rotation);
    }
}
