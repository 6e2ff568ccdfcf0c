using UnityEngine;

/// <summary>
/// A pooled copy: knows its pool and parking spot; component is the part its user needs.
/// </summary>
public class ObjectOfPool : MonoBehaviour
{
    public Component component;

    [HideInInspector]
    public ObjectPoolController pool;

    [HideInInspector]
    public Vector3 poolPos;

    /// <summary>
    /// Parks the copy at the pool position and queues it again (once, however often it is called).
    /// </summary>
    public void GoBackPool()
    {
        transform.localPosition = poolPos;
        if (!pool.objectPool.Contains(this))
        {
            pool.objectPool.Enqueue(this);
        }
    }
}
