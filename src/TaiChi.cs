/*
 * Hooks for the TaiChi object: plays its appear animation and asks the level manager to bring in
 * the phantom. It then hands over to the child TaiChiRotate by switching off the animator and
 * starting a slow rotation.
 */
using UnityEngine;

public class TaiChi : MonoBehaviour
{
    private Animator animator;
    private TaiChiRotate taichiRotate;

    // Start is called before the first frame update
    void Start()
    {
        taichiRotate = GetComponentInChildren<TaiChiRotate>();
        animator = GetComponent<Animator>();
    }

    public void Appear()
    {
        animator.SetTrigger("Appear");
    }

    public void AppearPhantom()
    {
        Level1Manager.getInstance().PhantomAppear();
    }

    public void TaiChiRotate()
    {
        animator.enabled = false;
        taichiRotate.rotate = true;
        taichiRotate.speed = -0.1f;
    }
}
