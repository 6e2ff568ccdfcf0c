using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Holds lightning ultra settings; duration and isUltra are not serialized, so only code can set
/// them.
/// </summary>
public class LightningUltraController : MonoBehaviour
{
    [SerializeField] private GameObject objLightningUltra;
    [SerializeField] private CastSpellsArea_Controller castAreaScript;
    [SerializeField,Tooltip("閃電打下來的間隔時間")] private float intervals;
    [Tooltip("大絕持續時間")] private float duration;
    [Tooltip("大絕中")]public bool isUltra;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
