using UnityEngine;


public class Column : MonoBehaviour
{
    public bool column1;

    Animator animator;

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {

    }



    public void Destory()
    {
        animator.SetTrigger("Destory");
    }

    /// <summary>
    /// column1 is set before the trigger so the Respawn transition can read it.
    /// </summary>
    public void Respawn()
    {
        animator.SetBool("Column1", column1);
        animator.SetTrigger("Respawn");
    }
}
