/*
 * Shows and hides the tutorial speech bubble by fading its CanvasGroup, and keeps replaying the
 * animator state named by nextAnimation while the bubble is closed. isClosed becomes false only
 * when a fade-in finishes and true only when a fade-out finishes. Show polls each frame until the
 * bubble is closed, so a Show issued during a fade-out begins after that fade ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TutorialBubbleController : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup tutorialBubbleGroup;
	[SerializeField]
	private Animator animator;
	public string nextAnimation;

	private bool isClosed = true;

	// Update is called once per frame
	void Update()
	{
		if (isClosed)
		{
			PlayAnimation();
		}
	}

	public void Show()
	{
		StartCoroutine("IEShow");
	}

	IEnumerator IEShow()
	{
		TweenCallback tCallback =
			delegate
			{
				isClosed = false;
			};
		bool complete = false;
		while (!complete)
		{
			if (isClosed)
			{
				complete = true;
				tutorialBubbleGroup.DOFade(1, 1).OnComplete(tCallback); ;
			}
			yield return null;
		}
	}

	public void Close()
	{
		TweenCallback tCallback =
		   delegate
		   {
			   isClosed = true;
		   };
		tutorialBubbleGroup.DOFade(0, 1).OnComplete(tCallback); ;
	}

	public void PlayAnimation()
	{
		animator.Play(nextAnimation);
	}
}
