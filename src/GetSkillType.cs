using UnityEngine;
using UnityEngine.UI;

public class GetSkillType : MonoBehaviour
{
    private Text myText;


    void Start()
    {
        myText = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        myText.text = PlayerController.getInstance().skillType.ToString();
    }
}
