/*
 * A spawner that lays a line of fire tiles outward along its own Z rotation, one step of distance
 * every spawnGap seconds. It stops at the first position outside the ship's ActiveArea. Tiles are
 * made children of the spawner. Disappear fades them one after another in child order, then
 * destroys the spawner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnGroundFire : MonoBehaviour
{
    [HideInInspector]
    public float damage;
    [HideInInspector]
    public float spawnGap;
    [HideInInspector]
    public float distance;

    Vector3 offset;
    Vector3 pos;

    GameObject objGroundFire;
    GameObject objShip;

    void Start()
    {
        objGroundFire = Resources.Load<GameObject>("Prefab/Level1/Enemy/Mask2/GroundFire");
        // The damage is written onto the GroundFire prefab asset, so every tile made afterwards
        // gets it.
        objGroundFire.GetComponent<AttackPlayer>().damage = damage;

        offset = new Vector3(Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad), 0);
        pos = transform.position;
        objShip = GameObject.Find("Ship Map");

        // The first tile comes after a zero-second wait, one full step away from the spawner.
        StartCoroutine(IESpawnGroundFire(0.0f));
    }

    void Update()
    {
        
    }

    //讓animation知道要結束了
    void KillSelf()
    {
        Destroy(gameObject);
    }

    IEnumerator IESpawnGroundFire(float time)
    {
        yield return new WaitForSeconds(time);
        // Steps build up from the starting point. With distance 1 and rotation 0, tiles land at
        // x+1, x+2, x+3 and so on.
        pos += offset * distance;
        if (objShip.GetComponentInChildren<ActiveArea>().PosInArea(pos) == true)
        {
            GameObject obj = Instantiate(objGroundFire, pos, Quaternion.Euler(0, 0, 0));
            obj.transform.parent = this.gameObject.transform;
            // No further step is scheduled once a position falls outside the area, which ends the
            // line.
            StartCoroutine(IESpawnGroundFire(spawnGap));
        }
    }

    public void Disappear()
    {
        GroundFire[] objGroundFire = GetComponentsInChildren<GroundFire>();
        for (int i = 0; i < objGroundFire.Length; i++)
        {
            // Tile i fades after spawnGap * i seconds. With a gap of 0.2, the delays are 0, 0.2,
            // 0.4 and so on.
            StartCoroutine(objGroundFire[i].IEDisappear(spawnGap * i));
        }
        // Destruction waits for the staggered fades. With 3 tiles and a gap of 0.2, the spawner is
        // destroyed after 0.6 seconds.
        Destroy(gameObject, objGroundFire.Length * spawnGap);
    }
}
