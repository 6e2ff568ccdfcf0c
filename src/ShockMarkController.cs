/*
 * Fades this shock-mark sprite's alpha fully in or out over half a second with DOTween.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins;

public class ShockMarkController : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer sprite;

	public void Appear()
	{
		sprite.DOFade(1, 0.5f);
	}

	public void Disappear()
	{
		sprite.DOFade(0, 0.5f);
	}
}
