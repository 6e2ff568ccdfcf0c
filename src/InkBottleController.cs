using UnityEngine;

/// <summary>
/// Holds bottle references and an animator; Update does nothing.
/// </summary>
public class InkBottleController : MonoBehaviour
{
    [SerializeField] private GameObject[] inkBottle;
    [SerializeField] private Animator anim;


    // Update is called once per frame
    void Update()
    {
        
    }
}
