/*
 * Runs the level's fight. At start it finds respawn points and prefabs; it wakes the first boss
 * and its sailors once the battle flag is set and the boss nears the screen; it respawns sailors
 * at a point chosen by camera distance; and it swaps boss phases. Phase changes and the phantom
 * countdown hand control back to the Director through PlayCurrentAnimation, the same call Start
 * uses to begin the first cutscene. countSword and countGun track how many entries of sailorSword
 * and sailorGun are in use, and IERespawn grows each count and its array together.
 */
using System.Collections;
using UnityEngine;

public class Level1Manager : MonoBehaviour
{
    private static Level1Manager mLevel1Manager;

    int countResapwnPoint = 0;

    GameObject carema;
    GameObject objRespawnPoint,objSailorSword,objSailorGun;
    GameObject mask2;
    [SerializeField] GameObject[] sailorSword, sailorGun;
    [SerializeField] GameObject mask1;
    GameObject[] respawnPoint;

    GameObject whitePhantom,blackPhantom;

    public AudioSource myAudioSource;

    [SerializeField]
    Transform tranPlayerStartPoint;

    [SerializeField]
    bool resetSwitch;

    public bool battleStart;
    int countSword = 2, countGun = 2,countPhantom = 2;
    bool first=true;

    /// <summary>
    /// Finds the instance on first use and caches it. If none exists, it logs an error and returns
    /// null, and the lookup is tried again on the next call.
    /// </summary>
    public static Level1Manager getInstance()
    {
        if(mLevel1Manager ==null)
        {
            mLevel1Manager = FindObjectOfType<Level1Manager>();
            if (mLevel1Manager == null)
            {
                Debug.LogError("Player doesn't has Level1Manager Script");
                return null;
            }
        }
        return mLevel1Manager;
    }

    void Start()
    {
        CameraController.getInstance().ChangeBackGroundColor(new Color(30f / 255f, 50f / 255f, 88f / 255f, 1));
        CameraController.getInstance().ResetFov();
        carema = GameObject.Find("Main Camera");
        mask2 = GameObject.Find("Mask2");
        whitePhantom = GameObject.Find("WhitePhantom");
        blackPhantom = GameObject.Find("BlackPhantom");

        objSailorSword = (Resources.Load("Prefab/Level1/Enemy/Mask1/SailorSword")) as GameObject;
        objSailorGun = (Resources.Load("Prefab/Level1/Enemy/Mask1/SailorGun")) as GameObject;

        // Scans every GameObject for the exact name and grows the array by one per match, so
        // respawnPoint stays null when nothing matches, and countResapwnPoint always equals its
        // length.
        GameObject[] sceneObj = FindObjectsOfType(typeof(GameObject)) as GameObject[];
        foreach(var obj in sceneObj)
        {
            if(obj.name=="RespawnPoint")    //맵의 리스폰 포인트 오브젝트는 배의 원활한 작동을 위해 맵 가장자리로부터 약 64ㅁ정도 떨어진 곳에 위치하여야 합니다!!
            {
                countResapwnPoint++;
                System.Array.Resize(ref respawnPoint, countResapwnPoint);
                respawnPoint[countResapwnPoint - 1] = obj;
            }
        }

        //Manager
        GameManager.getInstance().playerStartPoint = tranPlayerStartPoint.position; 

        //AnimationStart
        Director.getInstance().PlayCurrentAnimation();
    }

    void Update()
    {
        if (battleStart && first)
        {
            // The 0.25 margin treats the boss as in view up to a quarter screen past each edge: a
            // viewport x of -0.2 passes, while -0.3 does not.
            Vector3 pos = Camera.main.WorldToViewportPoint(mask1.transform.position);
            if(pos.x>=-0.25f && pos.x<=1.25f && pos.y>=-0.25f && pos.y<=1.25f)
            {
                first = false;
                mask1.GetComponent<Mask1AI>().active = true;
                // Expects at least countSword and countGun entries to be set in the Inspector, two
                // each at start.
                for (int i = 0; i < countSword; i++)
                {
                    sailorSword[i].GetComponent<SailorSwordAI>().active = true;
                }
                for (int i = 0; i < countGun; i++)
                {
                    sailorGun[i].GetComponent<SailorGunAI>().active = true;
                }
            }
        }
    }

    //mask1uses
    public void ChangeMask2()
    {
        Destroy(mask1);
        for (int i = 0; i < countSword; i++)
        {
            sailorSword[i].GetComponent<SailorSwordAI>().Disappear();
        }
        for (int i = 0; i < countGun; i++)
        {
            sailorGun[i].GetComponent<SailorGunAI>().Disappear();
            // Points each gun sailor's pathfinding at the sailor itself, right after its Disappear
            // call.
            sailorGun[i].GetComponent<AStar>().SetTarget(sailorGun[i]);
        }
        StartCoroutine(IEChangeMask2(3f));
    }

    IEnumerator IEChangeMask2(float time)   //mask1.cs에서 받은 오브젝트 소멸 시퀀스가 종료될시 발동
    {
        yield return new WaitForSeconds(time);
        mask2.GetComponent<Mask2AI>().active = true;
        // Turns on every SpriteRenderer found under this manager's own object, not under mask2.
        SpriteRenderer[] sprite = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sp in sprite)
        {
            sp.enabled = true;
        }
        mask2.GetComponent<Animator>().Play("Mask2_exitground");
    }

    public void ChangeMask3()
    {
        // Removes the second boss and hands control to whatever step the Director currently holds.
        Destroy(mask2);
        Director.getInstance().PlayCurrentAnimation();
    }

    //phantomuses
    public void ChangeSence()
    {
        // countPhantom starts at 2, so the second call fires the Director; later calls push it
        // below zero and never fire again.
        if((--countPhantom) == 0)
        Director.getInstance().PlayCurrentAnimation();
    }

    public void PhantomAppear()
    {
        blackPhantom.GetComponent<Animator>().SetTrigger("Appear");
        whitePhantom.GetComponent<Animator>().SetTrigger("Appear");
    }

    //Respawn Mask1's Enemy
    public IEnumerator IERespawn(float time, string str)
    {
        yield return new WaitForSeconds(time);
        if (mask1 != null)
        {
            float[] distance = new float[countResapwnPoint];
            for (int i = 0; i < countResapwnPoint; i++)
                distance[i] = Vector3.Distance(carema.transform.position, respawnPoint[i].transform.position);

            // sortDis[1] picks the respawn point second nearest to the camera, so at least two
            // respawn points must exist.
            int[] sortDis = SortDistance(distance);
            if (str == "SailorSword")
            {
                countSword++;
                System.Array.Resize(ref sailorSword, countSword);
                sailorSword[countSword - 1] = Instantiate(objSailorSword, respawnPoint[sortDis[1]].transform.position,transform.rotation);
                // Each respawned sailor is added to the array, so the Disappear loop in
                // ChangeMask2 reaches it too.
                sailorSword[countSword - 1].GetComponent<SailorSwordAI>().StartActive();
            }
            else if (str == "SailorGun")
            {
                countGun++;
                System.Array.Resize(ref sailorGun, countGun);
                sailorGun[countGun - 1] = Instantiate(objSailorGun, respawnPoint[sortDis[1]].transform.position, transform.rotation);
                sailorGun[countGun - 1].GetComponent<SailorGunAI>().StartActive();
            }
        }
    }
    /// <summary>
    /// Returns respawn indexes in order of rising distance, using an exchange sort on an index
    /// array and leaving distance untouched. For distances [5, 2, 9], point starts as [0, 1, 2].
    /// The first comparison swaps it to [1, 0, 2], and no later comparison swaps, so index 1 is
    /// nearest and index 0 is second.
    /// </summary>
    int[] SortDistance(float[] distance)
    {
        int[] point = new int[countResapwnPoint];
        for (int i = 0; i < countResapwnPoint; i++)
            point[i] = i;
        for (int i = 0; i < countResapwnPoint - 1; i++)
        {
            for (int q = i + 1; q < countResapwnPoint; q++)
            {
                if (distance[point[i]] > distance[point[q]])
                {
                    int num = point[i];
                    point[i] = point[q];
                    point[q] = num;
                }
            }
        }
        return point;
    }
}
