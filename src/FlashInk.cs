/*
 * Effect object whose only behaviour is destroying itself through KillSelf.
 */
using UnityEngine;

public class FlashInk : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void KillSelf()
    {
        GameObject.Destroy(gameObject);
    }
}
