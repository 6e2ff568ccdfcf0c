using UnityEngine;

public class FireSignController : MonoBehaviour
{
    [SerializeField]
    private GameObject explode;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The explosion is parented to this sign's parent so it survives the sign being destroyed.
    /// </summary>
    void DestroySelf()
    {
        GameObject fireBallChild = Instantiate(explode, transform.position, Quaternion.Euler(0, 0, 0));
        fireBallChild.transform.parent = gameObject.transform.parent;
        Destroy(gameObject);
    }
}
