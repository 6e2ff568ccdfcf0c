using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Trigger zone: when an object tagged targetTag enters, touched turns on and OnEnter fires;
/// touched turns off when it leaves (also when this collider is switched off).
/// </summary>
public class ColliderControl : MonoBehaviour
{
    [SerializeField]
    private string targetTag = "Player";

    public bool touched;

    public UnityEvent OnEnter = new UnityEvent();

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == targetTag)
        {
            touched = true;
            OnEnter.Invoke();
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == targetTag)
        {
            touched = false;
        }
    }
}
