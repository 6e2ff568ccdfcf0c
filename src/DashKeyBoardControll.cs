using UnityEngine;

public class DashKeyBoardControll : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Calls StartDash every frame the key is held.
        if (Input.GetKey(KeyCode.Space))
        {
            PlayerController.getInstance().StartDash();
        }
    }
}
