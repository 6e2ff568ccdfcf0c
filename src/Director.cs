using UnityEngine;

/// <summary>
/// Base of the level cutscene directors. Each index binds the cutscene to play next and,
/// optionally, how to skip it; the subclass moves the index on as its scenes finish.
/// </summary>
public abstract class Director : MonoBehaviour
{
    private static Director mDirector;

    protected int currentIndex;

    //目前要播放的動畫
    protected System.Action currentAnimation;

    //跳過目前動畫
    protected System.Action skipCurrentAnimation;

    /// <summary>
    /// Returns null and logs an error when the scene has no director.
    /// </summary>
    public static Director getInstance()
    {
        if (mDirector == null)
        {
            mDirector = FindObjectOfType<Director>();
            if (mDirector == null)
            {
                Debug.LogError("Director do not exist!!!");
                return null;
            }
        }
        return mDirector;
    }

    /// <summary>
    /// Index 0 is bound before any Start, so a manager's Start can play it at once.
    /// </summary>
    protected virtual void Awake()
    {
        SetDelegateIndex(0);
    }

    protected abstract void SetDelegateIndex(int i);

    /// <summary>
    /// Plays the bound scene once: callers may ask again every frame (the tutorial's ending), and only the
    /// scene's own SetDelegateIndex binds the next one.
    /// </summary>
    public void PlayCurrentAnimation()
    {
        System.Action play = currentAnimation;
        currentAnimation = null;
        if (play != null)
        {
            play();
        }
    }

    public void SkipCurrentAnimation()
    {
        if (skipCurrentAnimation != null)
        {
            skipCurrentAnimation();
        }
    }
}
