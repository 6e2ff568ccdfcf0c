/*
 * Scripts the level's cutscenes as a chain of coroutines driven through the Director base class.
 * SetDelegateIndex binds currentAnimation and, for steps 1 to 3, skipCurrentAnimation to lambdas
 * that start a coroutine by its string name. Each playing coroutine ends by binding the next
 * index, so the steps run in order 0, 1, 2, 3. The coroutines share the singleton camera, UI,
 * player and game managers, and they write Level1Manager's audio source and battleStart flag,
 * which is what lets the fight begin there.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Level1Directer : Director
{
    [SerializeField]
    ColliderControl startZone;
    [SerializeField]
    Animator bossAnim;
    public GameObject stairObstacle;
    public GameObject[] enemys;
    public GameObject scenePeople;
    public Level1Manager level1Manager;
    [SerializeField]
    Transform tsfCameraMovePos;
    [SerializeField]
    Transform Taichi;
    [SerializeField]
    AnimationCurve animCurve;
    [SerializeField]
    Transform shipMap;
    [SerializeField]
    AudioClip onShip;
    [SerializeField]
    AudioClip taichi;

    /// <summary>
    /// Only records which step comes next; nothing plays until something invokes currentAnimation.
    /// Starting coroutines by string name is what lets the skip coroutines halt the running one
    /// with StopCoroutine(string). Index 0 binds no skip delegate, so any skip delegate bound
    /// earlier stays in place, and indexes outside 0 to 3 change only currentIndex.
    /// </summary>
    protected override void SetDelegateIndex(int i)
    {
        currentIndex = i;

        switch(i)
        {
            case 0:
                currentAnimation = () => { StartCoroutine("Animation_0"); };
                break;

            case 1:
                currentAnimation = () => { StartCoroutine("Animation_1"); };
                skipCurrentAnimation = () => { StartCoroutine("SkipAnimation_1"); };
                break;

            case 2:
                currentAnimation = () => { StartCoroutine("Animation_2"); };
                skipCurrentAnimation = () => { StartCoroutine("SkipAnimation_2"); };
                break;

            case 3:
                currentAnimation = () => { StartCoroutine("Animation_3"); };
                skipCurrentAnimation = () => { StartCoroutine("SkipAnimation_3"); };
                break;
        }
    }

    IEnumerator Animation_0()
    {
        CameraController.getInstance().ChangeFov(50f);
        UIManager.getInstance().ShowMainUI(false);
        PlayerController.getInstance().animator.Play("Player_wake");

        // Holds the widened view with the main UI hidden for five seconds while the player's wake
        // animation plays, then eases the view and UI back over one second.
        yield return new WaitForSeconds(5f);

        CameraController.getInstance().ResetFov(1f, Ease.Linear);
        UIManager.getInstance().ShowMainUI(true, 1f);

        // Queues step 1 without starting it.
        SetDelegateIndex(1);       
    }

    IEnumerator Animation_1()
    {
        level1Manager.myAudioSource.clip = onShip;
        level1Manager.myAudioSource.Play();

        // Switched off before anything else, so the zone's collider no longer reacts while the
        // cutscene runs; the skip path does the same.
        startZone.GetComponent<BoxCollider2D>().enabled = false;
        UIManager.getInstance().ShowMainUI(false, 1f);
        UIManager.getInstance().ShowSkipButton(true, 1f);

        // FadeBlack returns a duration, and waiting on it means the camera jump below happens only
        // once the screen is black.
        yield return new WaitForSeconds(UIManager.getInstance().FadeBlack(true, 1f));

        CameraController.getInstance().ChangeFov(110);
        CameraController.getInstance().isFollowPlayer = false;
        // The children of tsfCameraMovePos serve as ordered camera waypoints: child 0 is jumped to
        // behind the fade, and children 1 to 3 are panned to with durations that match the waits
        // after them.
        CameraController.getInstance().MoveTo(tsfCameraMovePos.GetChild(0).position);

        yield return new WaitForSeconds(UIManager.getInstance().FadeBlack(false, 1f));

        CameraController.getInstance().MoveTo(tsfCameraMovePos.GetChild(1).position, 4f);

        yield return new WaitForSeconds(4f);

        CameraController.getInstance().MoveTo(tsfCameraMovePos.GetChild(2).position, 3f);

        yield return new WaitForSeconds(3f);

        // The boss and enemies are switched on after the pan. The fixed waits in this coroutine
        // add up to 4 + 3 + 10 + 5 = 22 seconds, plus the four fades.
        bossAnim.SetTrigger("Start");
        stairObstacle.SetActive(true);
        scenePeople.SetActive(false);

        ActiveEnemys();

        CameraController.getInstance().StopMove();

        yield return new WaitForSeconds(10f);

        CameraController.getInstance().MoveTo(tsfCameraMovePos.GetChild(3).position, 5f);

        yield return new WaitForSeconds(5f);

        yield return new WaitForSeconds(UIManager.getInstance().FadeBlack(true, 1f));

        // Reaches the same end state as SkipAnimation_1: battle flag on, UI back, camera following
        // the player again, and step 2 queued.
        level1Manager.battleStart = true;
        UIManager.getInstance().ShowMainUI(true);
        UIManager.getInstance().ShowSkipButton(false, 1f);
        CameraController.getInstance().ResetFov();
        CameraController.getInstance().isFollowPlayer = true;
        CameraController.getInstance().MoveTo(PlayerController.getInstance().transform.position);

        yield return new WaitForSeconds(UIManager.getInstance().FadeBlack(false, 1f));

        SetDelegateIndex(2);
    }

    /// <summary>
    /// Jumps straight to the end state of Animation_1. Stopping the named coroutine and killing UI
    /// and camera tweens first keeps a half-finished pan or fade from running on after the skip.
    /// </summary>
    IEnumerator SkipAnimation_1()
    {
        startZone.GetComponent<BoxCollider2D>().enabled = false;

        StopCoroutine("Animation_1");
        UIManager.getInstance().KillAllTween();
        CameraController.getInstance().KillAllTween();

        yield return new WaitForSeconds(UIManager.getInstance().FadeBlack(true, 1f));

        bossAnim.SetTrigger("Start");
        stairObstacle.SetActive(true);
        scenePeople.SetActive(false);

        ActiveEnemys();

        level1Manager.battleStart = true;
        UIManager.getInstance().ShowMainUI(true);
        UIManager.getInstance().ShowSkipButton(false, 1f);
        CameraController.getInstance().ResetFov();
        CameraController.getInstance().isFollowPlayer = true;

        CameraController.getInstance().MoveTo(PlayerController.getInstance().transform.position);

        yield return new WaitForSeconds(UIManager.getInstance().FadeBlack(false, 1f));

        SetDelegateIndex(2);
    }

    IEnumerator Animation_2()
    {
        level1Manager.myAudioSource.DOFade(0f, 1f);
        UIManager.getInstance().ShowMainUI(false, 1f);
        level1Manager.myAudioSource.clip = taichi;
        level1Manager.myAudioSource.Play();

        // FadeWhite returns its duration in the same way as FadeBlack, so the player is moved to
        // the Taichi point only while the screen is white.
        yield return new WaitForSeconds(UIManager.getInstance().FadeWhite(true, 2f));

        level1Manager.myAudioSource.DOFade(1f, 1f);
        CameraController.getInstance().ChangeBackGroundColor(Color.white);
        PlayerController.getInstance().transform.position = Taichi.position;
        CameraController.getInstance().MoveTo(PlayerController.getInstance().transform.position);
        CameraController.getInstance().ChangeFov(100);

        yield return new WaitForSeconds(UIManager.getInstance().FadeWhite(false, 2f));

        Taichi.GetComponent<TaiChi>().Appear();

        // A fixed 3.8 second wait after Appear before the view narrows and the UI returns.
        yield return new WaitForSeconds(3.8f);

        CameraController.getInstance().ChangeFov(74.3f, 0.5f, Ease.Linear);
        UIManager.getInstance().ShowMainUI(true, 0.5f);

        SetDelegateIndex(3);
    }

    IEnumerator SkipAnimation_2()
    {
        yield return new WaitForSeconds(0f);
    }

    IEnumerator Animation_3()
    {
        UIManager.getInstance().ShowMainUI(false, 1f);

        CameraController.getInstance().ChangeFov(100f, 0.8f, Ease.Linear);
        yield return new WaitForSeconds(1f);

        // Clears the TaiChiRotate flag before the tweens start. The scale to zero and the relative
        // 480-degree turn (one full turn plus 120 degrees) both use animCurve over 3 seconds, and
        // the following wait matches that.
        Taichi.GetComponentInChildren<TaiChiRotate>().rotate = false;
        Taichi.GetChild(0).DOScale(Vector3.zero, 3f).SetEase(animCurve);
        Taichi.GetChild(0).DOLocalRotate(new Vector3(0, 0, 480), 3f, RotateMode.Fast).SetEase(animCurve).SetRelative();
        yield return new WaitForSeconds(3f);
        yield return new WaitForSeconds(UIManager.getInstance().FadeWhite(true, 1f));

        PlayerController.getInstance().transform.position = shipMap.position;
        CameraController.getInstance().MoveTo(shipMap.position);
        // The same dark blue that Level1Manager sets at start: 30/255, 50/255 and 88/255, about
        // 0.118, 0.196 and 0.345.
        CameraController.getInstance().ChangeBackGroundColor(new Color(30f / 255f, 50f / 255f, 88f / 255f));
        yield return new WaitForSeconds(UIManager.getInstance().FadeWhite(false, 1f));

        CameraController.getInstance().isFollowPlayer = false;

        // Here MoveTo's return value sets the wait, so each pan finishes before the next one
        // starts.
        yield return new WaitForSeconds(CameraController.getInstance().MoveTo(tsfCameraMovePos.GetChild(1).position, 3.5f));
        yield return new WaitForSeconds(CameraController.getInstance().MoveTo(tsfCameraMovePos.GetChild(2).position, 3.5f));

        bossAnim.SetTrigger("Die");

        yield return new WaitForSeconds(2.7670f);

        yield return new WaitForSeconds(UIManager.getInstance().FadeBlack(true, 1f));
        UIManager.getInstance().ShowMainUI(true);

        GameManager.getInstance().ChangeNextScene();
    }

    /// <summary>
    /// Skipping the last step leaves the scene at once, with no fade, and hides the UI as it goes.
    /// </summary>
    IEnumerator SkipAnimation_3()
    {
        StopCoroutine("Animation_3");
        UIManager.getInstance().ShowMainUI(false, 1f);

        GameManager.getInstance().ChangeNextScene();

        yield return null;
    }

    /// <summary>
    /// Used by both the full and the skipped step 1, so the fight starts with the same enemies
    /// either way.
    /// </summary>
    void ActiveEnemys()
    {
        foreach (var obj in enemys)
        {
            obj.SetActive(true);
        }
    }
}
