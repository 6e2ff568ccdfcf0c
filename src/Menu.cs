/*
 * Starts the game from the menu only once: it fades to black over 1 s, plays the opening movie
 * full screen (skippable by input), then asks the GameManager for the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Menu : MonoBehaviour
{
    private bool isLoad;

    public void LoadLevel()
    {
        if (!isLoad)
        {
            isLoad = true;
            StartCoroutine(PlayOpeningAndLoadNext());
        }
    }

    private IEnumerator PlayOpeningAndLoadNext()
    {
		UIManager.getInstance().FadeBlack(true, 1);
        yield return new WaitForSeconds(1);
        Handheld.PlayFullScreenMovie("Opening.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
		GameManager.getInstance().ChangeNextScene();
    }
}
