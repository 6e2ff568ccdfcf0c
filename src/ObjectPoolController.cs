using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of copies of one prefab, kept as children of this object at a parking local position.
/// Copies stay active; GetObject hands one out and ObjectOfPool.GoBackPool parks it again.
/// </summary>
public class ObjectPoolController : MonoBehaviour
{
    public Queue<ObjectOfPool> objectPool = new Queue<ObjectOfPool>();

    public void GenerateObject(GameObject prefab, int count, Vector3 pos)
    {
        GenerateObjectWithComponent(prefab, count, pos, null);
    }

    /// <summary>
    /// Makes count copies parked at local position pos; with componentName, the copy's component of
    /// that type is kept in ObjectOfPool.component.
    /// </summary>
    public void GenerateObjectWithComponent(GameObject prefab, int count, Vector3 pos, string componentName)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject obj = Instantiate(prefab, transform);
            ObjectOfPool pooled = obj.GetComponent<ObjectOfPool>();
            if (pooled == null)
            {
                pooled = obj.AddComponent<ObjectOfPool>();
            }
            pooled.pool = this;
            pooled.poolPos = pos;
            if (componentName != null)
            {
                pooled.component = obj.GetComponent(componentName);
            }
            pooled.GoBackPool();
        }
    }

    /// <summary>
    /// Takes the longest-parked copy; the pool must not be empty.
    /// </summary>
    public ObjectOfPool GetObject()
    {
        return objectPool.Dequeue();
    }
}
