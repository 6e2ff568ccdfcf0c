/*
 * Shows and hides the in-game HUD and drives full-screen black and white fades. A single instance
 * is cached in a static field and found lazily by getInstance. Each Show method switches the
 * group's blocksRaycasts at once, then either snaps its alpha (no duration) or tweens it with
 * DOTween over sec seconds. ShowMainUI and ShowControl fan out to the individual groups.
 * Initialize stops the fade tweens and restores the HUD with the skip button hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIManager : MonoBehaviour {
	public static UIManager mUIManager;

	[SerializeField]
	CanvasGroup skipCanvasGroup;
	[SerializeField]
	Canvas mainCanvas;
	[SerializeField]
	CanvasGroup mainCanvasGroup;
	[SerializeField]
	CanvasGroup hpBarGroup;
	[SerializeField]
	CanvasGroup inkBottleGroup;
	[SerializeField]
	CanvasGroup CastAreaGroup;
	[SerializeField]
	CanvasGroup joyStickGroup;
	[SerializeField]
	CanvasGroup dashGroup;
	[SerializeField]
	Image imgFadeBlack;
	[SerializeField]
	Image imgFadeWhite;
	[SerializeField]
	VirtualJoystick joyStick;

	/// <summary>
	/// Searches the scene only when nothing is cached or the cached object was destroyed, since
	/// Unity treats a destroyed object as null; logs an error and returns null if no UIManager
	/// exists.
	/// </summary>
	public static UIManager getInstance(){
		if (mUIManager == null) {
			mUIManager = FindObjectOfType<UIManager>();
			if (mUIManager == null) {
				Debug.LogError("UIManager do not exist!!!");
				return null;
			}
		}
		return mUIManager;
	}

	public void ShowSkipButton(bool sw, float sec=1f){ 
		float transparency = sw ? 1f : 0f;
		// Raycast blocking changes immediately, so a button that is fading out stops taking taps
		// before it becomes invisible.
		skipCanvasGroup.blocksRaycasts = sw;
		skipCanvasGroup.DOFade (transparency, sec);
	}

	public void ShowMainUI(bool sw){
		ShowControl (sw);
		ShowHPBar (sw);
		ShowInkBottle (sw);
		// The cast area is only made tappable or not; it has no alpha change, which is why the
		// timed overload also passes no duration.
		CanSpellSkill (sw);
	}
	public void ShowMainUI(bool sw,float sec){
		ShowControl (sw, sec);
		ShowHPBar (sw, sec);
		ShowInkBottle (sw, sec);
		CanSpellSkill (sw);
	}

	public void ShowHPBar(bool show){
		float transparency = show ? 1f : 0f;
		hpBarGroup.blocksRaycasts = show;
		hpBarGroup.alpha = transparency;
	}
	public void ShowHPBar(bool show, float sec){
		float transparency = show ? 1f : 0f;
		hpBarGroup.blocksRaycasts = show;
		hpBarGroup.DOFade (transparency, sec).SetEase (Ease.Linear);
	}

	public void ShowInkBottle(bool show){
		float transparency = show ? 1f : 0f;
		inkBottleGroup.blocksRaycasts = show;
		inkBottleGroup.alpha = transparency;
	}
	public void ShowInkBottle(bool show, float sec){
		float transparency = show ? 1f : 0f;
		inkBottleGroup.blocksRaycasts = show;
		inkBottleGroup.DOFade (transparency, sec).SetEase (Ease.Linear);
	}

	public void ShowControl(bool show){
		ShowJoyStick (show);
		ShowDash (show);
	}
	public void ShowControl(bool show, float sec){
		ShowJoyStick (show, sec);
		ShowDash (show, sec);
	}

	public void ShowJoyStick(bool show){
		float transparency = show ? 1f : 0f;
		joyStick.SetAble (show);
		joyStickGroup.blocksRaycasts = show;
		joyStickGroup.alpha = transparency;
	}
	public void ShowJoyStick(bool show, float sec){
		float transparency = show ? 1f : 0f;
		joyStick.SetAble (show);
		joyStickGroup.blocksRaycasts = show;
		joyStickGroup.DOFade (transparency, sec).SetEase (Ease.Linear);
	}

	public void ShowDash(bool show){
		float transparency = show ? 1f : 0f;
		dashGroup.blocksRaycasts = show;
		dashGroup.alpha = transparency;
	}
	public void ShowDash(bool show, float sec){
		float transparency = show ? 1f : 0f;
		dashGroup.blocksRaycasts = show;
		dashGroup.DOFade (transparency, sec).SetEase (Ease.Linear);
	}

	public void CanSpellSkill(bool show){
		CastAreaGroup.blocksRaycasts = show;
	}

	/// <summary>
	/// Returns sec unchanged; for example, FadeBlack(true) starts a 1-second fade to opaque and
	/// returns 1.
	/// </summary>
	public float FadeBlack(bool sw, float sec=1){
		float transparency = sw ? 1f : 0f;
		imgFadeBlack.DOFade (transparency, sec);
		return sec;
	}

	public float FadeWhite(bool sw, float sec=1f){
		float transparency = sw ? 1f : 0f;
		imgFadeWhite.DOFade (transparency, sec);
		return sec;
	}

	/// <summary>
	/// Only the two fade images and the main canvas group are stopped; tweens on the HUD groups and
	/// the skip button keep running.
	/// </summary>
	public void KillAllTween(){
		imgFadeBlack.DOKill ();
		imgFadeWhite.DOKill ();
		mainCanvasGroup.DOKill ();
	}

	/// <summary>
	/// Stops running fades first, then shows the HUD instantly and fades the skip button out over
	/// the default 1 second.
	/// </summary>
	public void Initialize(){
		KillAllTween ();
		ShowMainUI (true);
		ShowSkipButton (false);
	}
}
