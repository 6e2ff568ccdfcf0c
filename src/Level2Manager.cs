/*
 * Holds scene-wide setup for the level and acts as a singleton found on demand. Start registers
 * the player start point, sets the camera and spawns the deep clouds. Later calls from the
 * director and enemies spawn and remove light clouds, raise columns that have no sprite, fade the
 * white fog, and spawn frogs in pairs and end them. The light cloud and frog lists keep the
 * spawned objects so those later calls can reach them.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Level2Manager : MonoBehaviour
{
    public Transform leftBoss;
    public Transform rightBoss;
    public GameObject boss;
    private static Level2Manager mLevel2Manager;
    private GameObject objFrog;
    [SerializeField] Column[] columnsScript;
    [Tooltip("淺雲")]
    [SerializeField] GameObject objCloudLight;
    [Tooltip("深雲")]
    [SerializeField] GameObject objCloudDeep;
    [SerializeField] int intNumOfCloudLight;
    [SerializeField] float fMaxMoveSpeedOfLightCloud;
    [SerializeField] int intNumOfCloudDeep;
    [SerializeField] float fMaxMoveSpeedOfDeepCloud;
    [SerializeField] Transform[] deepCloudGenPoint;
    public Transform[] lightCloudGenPoint;
    [SerializeField] SpriteRenderer spriteWhiteFog;
    [SerializeField] Transform playerStartPoint;
	public AudioSource myAudioSource;

    private List<GameObject> frogs = new List<GameObject>();
    private List<GameObject> objLightClouds = new List<GameObject>();


    /// <summary>
    /// Finds the instance on first use and caches it; if none exists it logs an error and returns
    /// null.
    /// </summary>
    public static Level2Manager getInstance()
    {
        if (mLevel2Manager == null)
        {
            mLevel2Manager = FindObjectOfType<Level2Manager>();
            if (mLevel2Manager == null)
            {
                Debug.LogError("Level 2 Manager do not exist!!!");
                return null;
            }
        }
        return mLevel2Manager;
    }

    // Use this for initialization
    void Start()
    {
        objFrog = Resources.Load<GameObject>("Prefab/Level2/Enemy/sword_frog");

        GameManager.getInstance().playerStartPoint = playerStartPoint.position;
        CameraController.getInstance().ChangeFov(90f);
        CameraController.getInstance().ChangeOffset(new Vector2(0, 1.5f));
        GenDeepClouds();
		// Start replaces myAudioSource with this object's AudioSource.
		myAudioSource = GetComponent<AudioSource> ();
    }
    public bool sw;
    /// <summary>
    /// Setting sw in the Inspector removes all light clouds on the next frame and clears the flag.
    /// </summary>
    void Update()
    {
        if (sw)
        {
            sw = false;
            DisappearAllLightCloud();
        }
    }

    void GenDeepClouds()
    {
        GameObject cloud;
        Vector3 newPos = Vector3.zero;

        //left
        newPos.y = deepCloudGenPoint[0].position.y;
        // Spawns intNumOfCloudDeep clouds in each band, twice that number in all.
        for (int i = 0; i < intNumOfCloudDeep; i++)
        {
            newPos.x = Random.Range(deepCloudGenPoint[0].position.x, deepCloudGenPoint[1].position.x);
            cloud = Instantiate(objCloudDeep, newPos, transform.rotation);
            // Only the left band is flipped vertically.
            cloud.transform.localScale = new Vector3(cloud.transform.localScale.x, -cloud.transform.localScale.y, cloud.transform.localScale.z);
            // The speed is set before the bounds because SetStartAndEndPos reads its sign; a speed
            // of exactly 0 leaves a cloud still.
            cloud.GetComponent<CloudMove>().SetMoveSpeed(Random.Range(-fMaxMoveSpeedOfDeepCloud, fMaxMoveSpeedOfDeepCloud));
            cloud.GetComponent<CloudMove>().SetStartAndEndPos(deepCloudGenPoint[0].position, deepCloudGenPoint[1].position);
        }
        //right
        newPos.y = deepCloudGenPoint[2].position.y;
        for (int i = 0; i < intNumOfCloudDeep; i++)
        {
            // The right band runs from point 3 to point 2, the reverse index order of the left
            // band.
            newPos.x = Random.Range(deepCloudGenPoint[3].position.x, deepCloudGenPoint[2].position.x);
            cloud = Instantiate(objCloudDeep, newPos, transform.rotation);
            cloud.GetComponent<CloudMove>().SetMoveSpeed(Random.Range(-fMaxMoveSpeedOfDeepCloud, fMaxMoveSpeedOfDeepCloud));
            cloud.GetComponent<CloudMove>().SetStartAndEndPos(deepCloudGenPoint[3].position, deepCloudGenPoint[2].position);
        }
    }

    public void GenLightClouds()
    {
        for (int i = 0; i < intNumOfCloudLight; i++)
        {
            // Each call adds intNumOfCloudLight more clouds, spawned at the prefab's own position.
            objLightClouds.Add(Instantiate(objCloudLight));
        }
    }

    public void DisappearAllLightCloud()
    {
        foreach (var cloud in objLightClouds)
        {
            cloud.GetComponent<CloudMove>().Disappear();
        }
        // Clearing gives the next GenLightClouds a fresh list, while the faded clouds destroy
        // themselves.
        objLightClouds.Clear();
    }

    
    public void RespawnAllColumns()
    {
        CameraController.getInstance().Shake(1.5f, 0.2f, 15, 30f, false);

        foreach (var col in columnsScript)
        {
            // A column with no sprite counts as destroyed; GetComponentInChildren also checks the
            // column's own object.
            if (col.GetComponentInChildren<SpriteRenderer>().sprite == null)
            {
                col.Respawn();
            }
        }

    }

    public void ChangeFogAlpha(float a, float sec)
    {
        // A sec of 0 sets the alpha at once, which is how the director uses it.
        spriteWhiteFog.DOColor(new Color(1, 1, 1, a), sec);
    }

    public void SpawnFrog()
    {
        // Each call adds two frogs, at the right boss position first and then the left.
        frogs.Add(Instantiate(objFrog, rightBoss.transform.position, transform.rotation));
        frogs.Add(Instantiate(objFrog, leftBoss.transform.position, transform.rotation));
    }

    public void FrogDeath()
    {
        // Reaches every frog spawned so far, since nothing empties the list.
        foreach (var frog in frogs)
        {
            frog.GetComponent<SwordForgAI>().Death();
        }
    }

    public void FrogDisappear()
    {
        foreach (var frog in frogs)
        {
            frog.GetComponent<SwordForgAI>().Disappear();
        }
    }
}
