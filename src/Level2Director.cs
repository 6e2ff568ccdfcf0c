/*
 * Runs the level's scripted sequences through the Director base. SetDelegateIndex chooses which
 * coroutine currentAnimation and skipCurrentAnimation start, always by name. Index 0 is the intro:
 * it moves the player into the arena under a white fade, raises the columns, brings in the boss,
 * and starts the battle and its music. Its skip reaches the same end state under a black fade.
 * Both end by calling SetDelegateIndex(1), so the next currentAnimation plays the boss death and
 * then loads the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Level2Director : Director
{
    [SerializeField] LightController lightScript;
    [SerializeField] GameObject Boss;
    [SerializeField] ColliderControl startZone;
    [SerializeField] Transform lightCloudGenPos;
    [SerializeField] Transform deepCloudGenPos;
    [SerializeField] Transform battleStartPoint;
    [SerializeField] Column column;
    [SerializeField] Transform bossRightDieCameraPoint;
    [SerializeField] Transform bossLeftDieCameraPoint;
    [SerializeField] AudioClip animationClip;
    [SerializeField] AudioClip bossBattle;


    protected override void SetDelegateIndex(int i)
    {
        currentIndex = i;
        switch (i)
        {
            case 0:
                currentAnimation = () =>
                {
                    // Started by name so that SkipAnimation_1 can stop it with StopCoroutine.
                    StartCoroutine("Animation_1");
                };

                skipCurrentAnimation = () =>
                {
                    StartCoroutine("SkipAnimation_1");
                };
                break;
            case 1:
                currentAnimation = () =>
                {
                    StartCoroutine("Animation_2");
                };
                break;
        }

    }


    /// <summary>
    /// The waits add up to 24.3 seconds between the start and StartAttack.
    /// </summary>
    IEnumerator Animation_1()
    {
        PlayerController.getInstance().InitializeOnlyBasicValue();

		// Fades the level music out for one second before the cutscene clip replaces it.
		Level2Manager.getInstance ().myAudioSource.DOFade (0f, 1f);

        CameraController.getInstance().ChangeFov(80f, 2f);
        // Moved to the start zone before the light clouds spawn, and moved to the deep cloud spot
        // once the screen is white.
        lightCloudGenPos.transform.position = startZone.transform.position;
        Level2Manager.getInstance().GenLightClouds();
        UIManager.getInstance().ShowMainUI(false, 1f);
        UIManager.getInstance().ShowSkipButton(true, 1f);

        yield return new WaitForSeconds(1f);

        Level2Manager.getInstance().myAudioSource.clip = animationClip;
        Level2Manager.getInstance().myAudioSource.Play();
        Level2Manager.getInstance().myAudioSource.DOFade(1f, 1f);

        yield return new WaitForSeconds(2.5f);

        //fade out White 5秒
        UIManager.getInstance().FadeWhite(true, 4.5f);

        // Waits half a second past the 4.5-second fade, so the screen is fully white before the
        // player and camera jump.
        yield return new WaitForSeconds(5f);

        PlayerController.getInstance().iceUltraCountDown = 0f;
        // The fog snaps to full while hidden, then drops to half as the white fades.
        Level2Manager.getInstance().ChangeFogAlpha(1f, 0f);
        CameraController.getInstance().ChangeFov(120f);

        PlayerController.getInstance().transform.position = battleStartPoint.position;
        CameraController.getInstance().MoveTo(PlayerController.getInstance().transform.position);
        CameraController.getInstance().ResetOffset();
        lightCloudGenPos.transform.position = deepCloudGenPos.transform.position;
        
        GameManager.getInstance().isPlayerInWaterArea = true;

        //fade in White 2秒
        UIManager.getInstance().FadeWhite(false, 2f);
        Level2Manager.getInstance().ChangeFogAlpha(0.5f, 2f);
   
        yield return new WaitForSeconds(2f);

        lightScript.StartGlow();

        yield return new WaitForSeconds(1f);

        Level2Manager.getInstance().RespawnAllColumns();
        // This column gets Respawn directly, even when RespawnAllColumns skipped it for still
        // having a sprite.
        column.Respawn();

        yield return new WaitForSeconds(4f);

        lightScript.UnGlow();

        yield return new WaitForSeconds(1f);

        Level2Manager.getInstance().ChangeFogAlpha(0f, 2f);

        yield return new WaitForSeconds(2f);
        Level2Manager.getInstance().DisappearAllLightCloud();

        // Simulated joystick input walks the player right for 1.3 seconds, then is released.
        VirtualJoystick.getInstance().mInputVector = Vector2.right;

        yield return new WaitForSeconds(1.3f);

        VirtualJoystick.getInstance().mInputVector = Vector2.zero;
        Boss.GetComponent<Boss2AI>().Appear(true, 0);

        yield return new WaitForSeconds(2f);

        Boss.GetComponent<Animator>().SetTrigger("Shoot");
        yield return new WaitForSeconds(0.5f);
        // Casts skill type 2 one unit right of the player, just after the boss's Shoot trigger.
        PlayerController.getInstance().ChangeSkillType(2);
        PlayerController.getInstance().SpellClickSkill(PlayerController.getInstance().transform.position + Vector3.right);
		Level2Manager.getInstance().myAudioSource.DOFade (0f, 1f);

        yield return new WaitForSeconds(2f);

        CameraController.getInstance().ChangeFov(90f, 2f, Ease.OutCubic);
        UIManager.getInstance().ShowMainUI(true, 1f);
        UIManager.getInstance().ShowSkipButton(false, 1f);

        CameraController.getInstance().ResetOffset();
        Boss.GetComponent<Boss2AI>().StartAttack();
        // Switches to index 1, so the next currentAnimation is Animation_2.
        SetDelegateIndex(1);

        Level2Manager.getInstance().myAudioSource.clip = bossBattle;
        Level2Manager.getInstance().myAudioSource.Play();
        Level2Manager.getInstance().myAudioSource.DOFade(1f, 1f);

    }

    /// <summary>
    /// Rebuilds the state that Animation_1 ends with, taking about two to three seconds.
    /// </summary>
    IEnumerator SkipAnimation_1()
    {
        //中止上面沒結束的動畫
        StopCoroutine("Animation_1");
        // The intro may have stopped while its simulated joystick input was still held.
        VirtualJoystick.getInstance().mInputVector = Vector2.zero;

        // Kills the running UI and camera tweens, so the intro's fades and zooms cannot override
        // the ones set below.
        UIManager.getInstance().KillAllTween();
        CameraController.getInstance().KillAllTween();

        //fade in White 1秒
        UIManager.getInstance().FadeWhite(false, 1f);

        //fade out black
        yield return new WaitForSeconds(UIManager.getInstance().FadeBlack(true, 1f));

        // Runs once the black fade has finished; its length is the value FadeBlack returns.
        lightScript.UnGlow();
        GameManager.getInstance().isPlayerInWaterArea = true;

        UIManager.getInstance().ShowMainUI(true);

        PlayerController.getInstance().transform.position = battleStartPoint.position;

        // A duration of 0 sets the fog alpha at once.
        Level2Manager.getInstance().ChangeFogAlpha(0f, 0f);

        Level2Manager.getInstance().RespawnAllColumns();

        CameraController.getInstance().KillAllTween();

        lightCloudGenPos.transform.position = deepCloudGenPos.transform.position;

        Boss.GetComponent<Boss2AI>().Appear(true, 0);

        CameraController.getInstance().MoveTo(PlayerController.getInstance().transform.position);
        CameraController.getInstance().ResetOffset();
        CameraController.getInstance().ChangeFov(90f);

        // Replaces the battleStartPoint placement above with a fixed point, and moves the camera
        // there again.
        PlayerController.getInstance().transform.position = new Vector3(-13.06419f, -28.83859f, 0);
        CameraController.getInstance().MoveTo(PlayerController.getInstance().transform.position);

        PlayerController.getInstance().ChangeSkillType(2);
        // Sets hp to 80 and empties iceMP.
        PlayerController.getInstance().hp = 80f;
        PlayerController.getInstance().iceMP = 0f;
        PlayerController.getInstance().lastAttackTime = Time.time;
        // The skipped column ends in its destroyed state.
        column.Destory();

        UIManager.getInstance().FadeBlack(false, 1f);
        UIManager.getInstance().ShowSkipButton(false, 1f);

        yield return new WaitForSeconds(1f);

        Boss.GetComponent<Boss2AI>().StartAttack();
        SetDelegateIndex(1);

        // Swaps to the battle music only if the intro had not already done so.
        if (Level2Manager.getInstance().myAudioSource.clip != bossBattle)
        {
            Level2Manager.getInstance().myAudioSource.DOFade(0, 1f);
            yield return new WaitForSeconds(1f);
            Level2Manager.getInstance().myAudioSource.clip = bossBattle;
            Level2Manager.getInstance().myAudioSource.DOFade(1f, 1f);
            Level2Manager.getInstance().myAudioSource.Play();
        }
    }

    IEnumerator Animation_2()
    {
        UIManager.getInstance().ShowMainUI(false, 1f);
        CameraController.getInstance().isFollowPlayer = false;

        // A localScale.x of exactly 1 picks the right camera point; any other value picks the left
        // one.
        if (Boss.transform.localScale.x == 1)
        {
            CameraController.getInstance().MoveTo(bossRightDieCameraPoint.position, 1.5f);
        }
        else
        {
            CameraController.getInstance().MoveTo(bossLeftDieCameraPoint.position, 1.5f);
        }
        CameraController.getInstance().ChangeFov(100f, 1.5f);


        // Waits one second longer than the 1.5-second camera move before the Death trigger.
        yield return new WaitForSeconds(2.5f);

        Boss.GetComponent<Animator>().SetTrigger("Death");

        yield return new WaitForSeconds(4f);

        GameManager.getInstance().ChangeNextScene();
    }
}
