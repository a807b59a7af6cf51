/*
 * Shows a hand hint that slides from (ViewWidthHalf, ViewHeightHalf) to (3,1), then nudges back
 * and forth until goTarget is touched. On the first touch it stops the hint, hides the hand and
 * calls OnTouched.
 */
using Velterel.Constants;
using Velterel.View.Components;
using UnityEngine;

using System;
using DG.Tweening;

namespace Velterel.View.Utils
{
	public static class HandViewUtil
	{
		public static void WaitForTouch(GameObject goTarget, Transform root, Action OnTouched)
		{
			var hand = ViewUtil.CreateSimpleMesh("Hand", TexturePathes.Common.Hand, root);
			hand.transform.localPosition = new Vector3(ViewValues.ViewWidthHalf, ViewValues.ViewHeightHalf, -3f);
			hand.transform.DOLocalMove(new Vector3(3, 1, -3), 0.3f)
				.OnComplete(() =>
				{
					// Each loop moves the hand down and to the right by 0.5, then back, taking 0.6
					// s. The offsets are measured from where the slide-in ended.
					var hintSequence = DOTween.Sequence();
					var currentHandPosition = hand.transform.localPosition;
					hintSequence.Insert(0, hand.transform.DOLocalMoveX(currentHandPosition.x + 0.5f, .3f).SetEase(Ease.Linear));
					hintSequence.Insert(0, hand.transform.DOLocalMoveY(currentHandPosition.y - 0.5f, .3f).SetEase(Ease.Linear));
					hintSequence.Insert(0.3f, hand.transform.DOLocalMoveX(currentHandPosition.x, .3f).SetEase(Ease.Linear));
					hintSequence.Insert(0.3f, hand.transform.DOLocalMoveY(currentHandPosition.y, .3f).SetEase(Ease.Linear));
					hintSequence.SetLoops(-1);
					

					// The dispatcher is added only after the slide-in completes, so touches during
					// the first 0.3 s are not reported.
					var touchDispatcher = goTarget.AddComponent<TouchDispatcher>();
					touchDispatcher.OnTouched = delegate(object obj)
					{
						// Disabling the dispatcher stops repeat calls. The sequence loops forever
						// (-1), so it has to be killed explicitly.
						touchDispatcher.enabled = false;

						hintSequence.Kill();
						hand.SetActive(false);
						
						OnTouched();
					};
				});
		}
	}
}
