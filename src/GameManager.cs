using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene-wide state: where the player respawns, whether it walks in water, scene order and game over.
/// </summary>
public class GameManager : MonoBehaviour
{
    private static GameManager mGameManager;

    //玩家是否在水中，決定腳步聲
    public bool isPlayerInWaterArea;

    //重生點，每關的Start設定
    public Vector3 playerStartPoint;

    /// <summary>
    /// Returns null and logs an error when no GameManager exists.
    /// </summary>
    public static GameManager getInstance()
    {
        if (mGameManager == null)
        {
            mGameManager = FindObjectOfType<GameManager>();
            if (mGameManager == null)
            {
                Debug.LogError("GameManager do not exist!!!");
                return null;
            }
        }
        return mGameManager;
    }

    /// <summary>
    /// Loads the next scene of the build list: Menu 0, tutorial 1, level 1, level 2, level 3.
    /// </summary>
    public void ChangeNextScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    /// <summary>
    /// Respawn after death: the player goes back to the level start with full values, the HUD
    /// comes back and the camera follows the player again.
    /// </summary>
    public void GameOver()
    {
        PlayerController player = PlayerController.getInstance();
        player.transform.position = playerStartPoint;
        player.InitializeAll();
        UIManager.getInstance().Initialize();
        CameraController.getInstance().isFollowPlayer = true;
        CameraController.getInstance().MoveTo(player.transform.position);
    }
}
