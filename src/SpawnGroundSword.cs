/*
 * Walks a line of ground swords outward from where it is spawned, along its z rotation, placing
 * one child every spawnGap seconds at steps of distance apart. Once the next point falls outside
 * the TaiChi's ActiveArea, it stops and destroys itself along with its children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnGroundSword : MonoBehaviour
{
    [HideInInspector]
    public float damage;
    [HideInInspector]
    public float spawnGap;
    [HideInInspector]
    public float distance;
    public bool whitePhantom;

    private GameObject objGroundSword;
    private Vector3 offset;
    private Vector3 pos;
    private GameObject objTaiChi;

    // Start is called before the first frame update
    void Start()
    {
        if (whitePhantom)
        {
            objGroundSword = Resources.Load<GameObject>("Prefab/Level1/Enemy/Mask3/WhiteGroundSword");
        }
        else
        {
            objGroundSword = Resources.Load<GameObject>("Prefab/Level1/Enemy/Mask3/BlackGroundSword");
        }
        // Damage is set on the loaded prefab, so each spawned sword carries it.
        objGroundSword.GetComponent<AttackPlayer>().damage = damage;

        // Unit step along the spawn angle. At 90 degrees it is (0,1), so with a distance of 1.5,
        // swords land at +1.5, +3 and so on in y, the first one a full step away.
        offset = new Vector3(Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad), 0);
        pos = transform.position;
        objTaiChi = GameObject.Find("TaiChi");
        StartCoroutine(IESpawnGroundFire(0));
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void KillSelf()
    {
        Destroy(gameObject);
    }

    IEnumerator IESpawnGroundFire(float time)
    {
        yield return new WaitForSeconds(time);
        pos += offset * distance;

        if(objTaiChi.GetComponentInChildren<ActiveArea>().PosInArea(pos))
        {
            GameObject temp = Instantiate(objGroundSword, pos, Quaternion.Euler(0, 0, 0));
            // Parenting lets Disappear reach every sword, and lets the Destroy in KillSelf take
            // them all with it.
            temp.transform.parent = gameObject.transform;
            StartCoroutine(IESpawnGroundFire(spawnGap));
        }
        else
        {
            KillSelf();
        }
    }

    public void Disappear()
    {
        foreach (Transform transform in gameObject.transform)
        {
            transform.GetComponent<GroundFire>().SetState(2);
        }
    }
}
