using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// On the Main Camera. Follows the player plus an offset, or moves on its own in cutscenes. A shake
/// is an offset added on top of that base position, so it never breaks the follow or a move, and
/// when it ends the camera is back on its base. The camera keeps its z throughout.
/// </summary>
public class CameraController : MonoBehaviour
{
    private static CameraController mCameraController;

    public bool isFollowPlayer = true;

    //跟隨玩家時的偏移
    [SerializeField]
    private Vector2 offset;

    private Vector2 startOffset;
    private float startFov;
    private Camera mCamera;
    private PlayerController player;

    //不含震動的位置，以及MoveTo的移動
    private Vector3 basePos;
    private Vector3 moveFrom;
    private Vector3 moveTo;
    private float moveTime;
    private float moveLeft;

    private Vector3 shakeOffset;

    /// <summary>
    /// Returns null and logs an error when no CameraController exists.
    /// </summary>
    public static CameraController getInstance()
    {
        if (mCameraController == null)
        {
            mCameraController = FindObjectOfType<CameraController>();
            if (mCameraController == null)
            {
                Debug.LogError("Main Camera doesn't has CameraController Script");
                return null;
            }
        }
        return mCameraController;
    }

    void Awake()
    {
        mCamera = GetComponent<Camera>();
        startFov = mCamera.fieldOfView;
        startOffset = offset;
        basePos = transform.position;
    }

    /// <summary>
    /// After the player moved this frame. Following cancels a pending move.
    /// </summary>
    void LateUpdate()
    {
        if (isFollowPlayer)
        {
            // Found quietly, so a scene without a player (the menu) logs nothing.
            if (player == null)
            {
                player = FindObjectOfType<PlayerController>();
            }
            if (player != null)
            {
                Vector3 p = player.transform.position;
                basePos = new Vector3(p.x + offset.x, p.y + offset.y, basePos.z);
            }
            moveLeft = 0;
        }
        else if (moveLeft > 0)
        {
            moveLeft = Mathf.Max(0, moveLeft - Time.deltaTime);
            float r = moveLeft / moveTime;
            // OutQuad, DOTween's default ease.
            basePos = Vector3.Lerp(moveFrom, moveTo, 1 - r * r);
        }
        transform.position = basePos + shakeOffset;
    }

    /// <summary>
    /// Moves to pos (its z is ignored) over sec seconds, 0 jumps at once; returns sec so callers can
    /// wait for it. While following the player the follow wins.
    /// </summary>
    public float MoveTo(Vector3 pos, float sec = 0)
    {
        moveFrom = basePos;
        moveTo = new Vector3(pos.x, pos.y, basePos.z);
        moveTime = moveLeft = sec;
        if (sec <= 0)
        {
            basePos = moveTo;
            transform.position = basePos + shakeOffset;
        }
        return sec;
    }

    /// <summary>
    /// Stops a MoveTo where the camera is now.
    /// </summary>
    public void StopMove()
    {
        moveLeft = 0;
    }

    public void ChangeFov(float fov, float sec = 0, Ease ease = Ease.OutQuad)
    {
        mCamera.DOKill();
        if (sec <= 0)
        {
            mCamera.fieldOfView = fov;
        }
        else
        {
            mCamera.DOFieldOfView(fov, sec).SetEase(ease);
        }
    }

    /// <summary>
    /// Back to the field of view the scene started with.
    /// </summary>
    public void ResetFov(float sec = 0, Ease ease = Ease.OutQuad)
    {
        ChangeFov(startFov, sec, ease);
    }

    public void ChangeOffset(Vector2 newOffset)
    {
        offset = newOffset;
    }

    public void ResetOffset()
    {
        offset = startOffset;
    }

    /// <summary>
    /// DOShakePosition's parameters: about vibrato jumps per second, each turned 180 ± randomness
    /// degrees from the last, shrinking to nothing when fadeOut. A new shake replaces a running one.
    /// </summary>
    public void Shake(float duration, float strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
    {
        StopAllCoroutines();
        StartCoroutine(IEShake(duration, strength, vibrato, randomness, fadeOut));
    }

    IEnumerator IEShake(float duration, float strength, int vibrato, float randomness, bool fadeOut)
    {
        int count = Mathf.Max(1, (int)(duration * vibrato));
        float angle = Random.Range(0f, 360f);
        for (int i = 0; i < count; i++)
        {
            angle += 180f + Random.Range(-randomness, randomness);
            float power = fadeOut ? strength * (count - i) / count : strength;
            shakeOffset = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0) * power;
            yield return new WaitForSeconds(duration / count);
        }
        shakeOffset = Vector3.zero;
    }

    /// <summary>
    /// Stops moves, field of view tweens and shakes.
    /// </summary>
    public void KillAllTween()
    {
        StopMove();
        mCamera.DOKill();
        StopAllCoroutines();
        shakeOffset = Vector3.zero;
    }

    public void ChangeBackGroundColor(Color color)
    {
        mCamera.backgroundColor = color;
    }
}
