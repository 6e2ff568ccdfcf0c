/*
 * Plays the level-0 tutorial cutscenes as four coroutines chained through the base Director's
 * currentAnimation delegate. SetDelegateIndex records the index and stores a delegate that starts
 * the matching coroutine by name. Each coroutine finishes by storing the delegate for the next
 * one, so each later PlayCurrentAnimation call (from TutorialController's first Update and from
 * TutorialManController when the player reaches the brother) gets the next beat. The beats are a
 * scripted walk, the brother stepping back, a ground-fire and flash demonstration, and a closing
 * sequence that darkens the scene and loads the next one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Level0Director : Director
{
    //摄像机的目的地
    [SerializeField]
    private Transform cameraMovePoint;
    //大哥的目的地
    [SerializeField]
    private Transform brotherMovePoint;
    //大哥的返回点
    [SerializeField]
    private Transform brotherBackPoint;
    //大哥的闪现地点
    [SerializeField]
    private Transform brotherFlashPoint;
    //大哥
    [SerializeField]
    private TutorialManController brother;
    [SerializeField]
    private GameObject heart;
    //组装火术术的起点
    [SerializeField]
    private Transform groundFireStartPoint;
    //组装火术术的终点
    [SerializeField]
    private Transform groundFireEndPoint;
    [SerializeField]
    private Light directionLight;

    /// <summary>
    /// Only stores the delegate; the coroutine starts when the delegate is invoked. Coroutines are
    /// started by name string, so each string must match its method name exactly. Indices other
    /// than 0 to 3 update currentIndex but keep the previous delegate.
    /// </summary>
    protected override void SetDelegateIndex(int i)
    {
        currentIndex = i;
        switch (i)
        {
            case 0:
                currentAnimation = delegate 
                {
                    StartCoroutine("Animation_1");
                };
                break;
            case 1:
                currentAnimation = delegate
                {
                    StartCoroutine("Animation_2");
                };
                break;
            case 2:
                currentAnimation = delegate
                {
                    StartCoroutine("Animation_3");
                };
                break;
            case 3:
                currentAnimation = delegate
                {
                    StartCoroutine("Animation_4");
                };
                break;
        }
    }

    private IEnumerator Animation_1()
    {
        yield return new WaitForSeconds(0.2f);
        // Drives the player by writing the joystick's input vector: up for one second, then zero,
        // before control is handed back.
        VirtualJoystick.getInstance().mInputVector = Vector2.up;
        yield return new WaitForSeconds(1);
        VirtualJoystick.getInstance().mInputVector = Vector2.zero;
        UIManager.getInstance().ShowControl(true, 1);
        SetDelegateIndex(1);
    }

    private IEnumerator Animation_2()
    {
        brother.isFacePlayer = false;
        // Setting movePoint flips the brother toward the point and starts his walk. isFacePlayer
        // is off so his Update does not turn him back toward the player mid-walk.
        brother.movePoint = brotherBackPoint.position;
        yield return new WaitForSeconds(1);
        brother.isFacePlayer = true;
        SetDelegateIndex(2);
    }

    private IEnumerator Animation_3()
    {
        UIManager.getInstance().ShowMainUI(false , 1);
        // Camera follow is turned off so MoveTo can hold the camera on cameraMovePoint during the
        // demonstration; it is turned back on below.
        CameraController.getInstance().isFollowPlayer = false;
        CameraController.getInstance().MoveTo(cameraMovePoint.position , 1.5f);
        brother.isFacePlayer = false;
        brother.movePoint = brotherMovePoint.position;
        yield return new WaitForSeconds(3);
        // With count 22, TutorialManController spawns 23 flames 0.25 units apart along the
        // normalized direction: 22 gaps cover 5.5 units, whatever the distance to the end point.
        brother.SpellGroundFire(groundFireStartPoint.position,
            groundFireEndPoint.position - groundFireStartPoint.position, 22);
        // The last flame appears about 3.4 s after this call (1.2 s delay plus 22 × 0.1 s), so the
        // flash starts after the line is complete.
        yield return new WaitForSeconds(4.5f);
        brother.SpellFlash(brotherFlashPoint.position);
        yield return new WaitForSeconds(2);
        brother.isFacePlayer = true;
        yield return new WaitForSeconds(1.5f);
        UIManager.getInstance().ShowMainUI(true, 1);
        CameraController.getInstance().isFollowPlayer = true;
        yield return new WaitForSeconds(1.5f);
        // showFinger is the delegate TutorialController set for the current step. Setting
        // isPlaySeeTheBubble lets TutorialManController close this hint when the next quest
        // arrives.
        brother.showFinger();
        brother.tutorialBubble.Show();
        brother.isPlaySeeTheBubble = true;
        SetDelegateIndex(3);
    }

    private IEnumerator Animation_4()
    {
        UIManager.getInstance().ShowMainUI(false, 1);
        // FOV 65 over 1 s, then the thumb, a heart 0.67 units above the player, the brother's
        // darken animation and a 2.4 s fade of the directional light to black before the scene
        // change.
        CameraController.getInstance().ChangeFov(65, 1f, Ease.Linear);
        yield return new WaitForSeconds(1.5f);
        brother.ShowThumb();
        yield return new WaitForSeconds(1.5f);
        heart.transform.position = PlayerController.getInstance().transform.position + new Vector3(0, 0.67f, 0);
        heart.transform.DOScale(2, 0.5f).SetEase(Ease.OutElastic);
        yield return new WaitForSeconds(1.5f);
        brother.CloseThumb();
        heart.transform.DOScale(0, 0.3f);
        yield return new WaitForSeconds(0.5f);
        brother.PlayDarken();
        yield return new WaitForSeconds(2.5f);
        directionLight.DOColor(new Color(0, 0, 0), 2.4f);
        yield return new WaitForSeconds(5);
        GameManager.getInstance().ChangeNextScene();
    }
}
