/*
 * Polls the player every frame to light up and later clear the ultra button's background.
 * firstUltra makes each change run once. When ultra turns on, the draw button is disabled and the
 * image for the ultra skill type fades in. When the skill type returns to nothing, the button is
 * enabled again and all three images fade out.
 */
using UnityEngine;
using UnityEngine.UI;
using Magink;
using DG.Tweening;

public class UltraButtonController : MonoBehaviour {
	[SerializeField]
	Image[] imgBackGround;
	[SerializeField]
	Button btDrawUltra;
	[SerializeField]
	AnimationCurve animCurve;

	bool firstUltra = true;
	void Start () {
		firstUltra = true;

	}

	// Update is called once per frame
	void Update () {
		if (PlayerController.getInstance ().ultra && firstUltra) {
			firstUltra = false;
			btDrawUltra.enabled = false;
			ShowInkType (PlayerController.getInstance ().ultraSkillType);
		} else if (PlayerController.getInstance().ultraSkillType == SkillType.nothing && !firstUltra) {
			firstUltra = true;
			btDrawUltra.enabled = true;
			imgBackGround[0].DOColor (new Color(1,1,1,0), 0.5f).SetEase(animCurve);
			imgBackGround[1].DOColor (new Color(1,1,1,0), 0.5f).SetEase(animCurve);
			imgBackGround[2].DOColor (new Color(1,1,1,0), 0.5f).SetEase(animCurve);
		}
	}

	void ShowInkType(SkillType s){
		// The enum value is the array index, e.g. ice (2) selects imgBackGround[2].
		imgBackGround [(int)s]
			.DOColor (new Color(1,1,1,1), 0.5f)
			.SetEase (animCurve);
	}
}
