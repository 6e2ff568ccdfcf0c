using UnityEngine;

public class Mask3AI : MonoBehaviour
{
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Destroys its own GameObject when invoked.
    /// </summary>
    void Killself()
    {
        Destroy(gameObject);
    }
}
