using UnityEngine;

/// <summary>
/// An area given by this object's collider (a trigger). While the player is inside, the area is in
/// PlayerController.activeAreas, where the lightning flash may land.
/// </summary>
public class ActiveArea : MonoBehaviour
{
    public bool PosInArea(Vector2 pos)
    {
        return GetComponent<Collider2D>().OverlapPoint(pos);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && !PlayerController.getInstance().activeAreas.Contains(this))
        {
            PlayerController.getInstance().activeAreas.Add(this);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            PlayerController.getInstance().activeAreas.Remove(this);
        }
    }
}
