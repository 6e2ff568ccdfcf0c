using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Damage number popups. Each prefab is a world object with a UI Text somewhere in it; the copy
/// drifts along a direction while it fades, then is removed.
/// </summary>
public class NumberManager : MonoBehaviour
{
    private static NumberManager mNumberManager;

    //依type選樣式：0 玩家受傷，1 雷，2 火，3 冰（AttackEnemy傳SkillType+1），4 水柱打到玩家
    [SerializeField]
    private GameObject[] numberPrefabs;

    [SerializeField]
    private float driftDistance = 0.5f;

    [SerializeField]
    private float showTime = 0.8f;

    /// <summary>
    /// Returns null and logs an error when no NumberManager exists.
    /// </summary>
    public static NumberManager getInstance()
    {
        if (mNumberManager == null)
        {
            mNumberManager = FindObjectOfType<NumberManager>();
            if (mNumberManager == null)
            {
                Debug.LogError("NumberManager do not exist!!!");
                return null;
            }
        }
        return mNumberManager;
    }

    /// <summary>
    /// Shows number at pos in the style of type; it moves driftDistance along dir and fades out
    /// over showTime.
    /// </summary>
    public void GeneratorNumber(int number, Vector3 pos, Vector3 dir, int type)
    {
        GameObject obj = Instantiate(numberPrefabs[type], pos, Quaternion.identity);
        Text text = obj.GetComponentInChildren<Text>();
        text.text = number.ToString();
        obj.transform.DOMove(pos + dir.normalized * driftDistance, showTime);
        text.DOFade(0, showTime);
        Destroy(obj, showTime);
    }
}
