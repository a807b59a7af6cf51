/*
 * DOTween scale animations built from the transform's localScale, read at the moment of the call,
 * with z always tweened to 1. Each method queues DOScale steps in one sequence, and most settle
 * back at that starting scale. Where a callback is given, it is added at the end. A call made
 * while an earlier sequence is still running takes the mid-animation scale as its base.
 */
using DG.Tweening;
using Velterel.Utils;
using UnityEngine;

namespace Velterel.View.Utils
{
	public static class TweensUtil
	{
		/// <summary>
		/// The first step tweens to the current scale over startDelay and so only waits. The last
		/// step holds for finishDelay before the callback. The pulse goes 1.2, 0.8, 1.2, 1.0 over
		/// 0.4 s.
		/// </summary>
		public static void DoBump(this Transform transform, System.Action callback = null, float finishDelay = 0f, float startDelay = 0f)
		{			
			var scale = transform.localScale;
			var sequence = DOTween.Sequence();

			sequence.Append(transform.DOScale(new Vector3(scale.x, scale.y, 1f), startDelay).SetEase(Ease.Linear));
			sequence.Append(transform.DOScale(new Vector3(scale.x * 1.2f, scale.y * 1.2f, 1f), 0.1f).SetEase(Ease.Linear));							
			sequence.Append(transform.DOScale(new Vector3(scale.x * 0.8f, scale.y * 0.8f, 1f), 0.1f).SetEase(Ease.Linear));							
			sequence.Append(transform.DOScale(new Vector3(scale.x * 1.2f, scale.y * 1.2f, 1f), 0.1f).SetEase(Ease.Linear));
			// No ease is set here, so this step uses DOTween's default ease instead of Linear.
			sequence.Append(transform.DOScale(new Vector3(scale.x * 1f, scale.y * 1f, 1f), 0.1f));
			sequence.Append(transform.DOScale(new Vector3(scale.x * 1f, scale.y * 1f, 1f), finishDelay));
			sequence.AddCallbackIfNotNull(callback);
		}

	    /// <summary>
	    /// A damped wobble of 1.2, 0.8, 1.2, 0.85, 1, 0.95, 1 over 0.9 s plus the two delays.
	    /// Unlike DoBump, it is not an extension method.
	    /// </summary>
	    public static void DoBumpV2(Transform transform, System.Action callback = null, float finishDelay = 0f,
	        float startDelay = 0f)
	    {
	        var scale = transform.localScale;
	        var sequence = DOTween.Sequence();

	        sequence.Append(transform.DOScale(new Vector3(scale.x, scale.y, 1f), startDelay).SetEase(Ease.Linear));
	        sequence.Append(transform.DOScale(new Vector3(scale.x * 1.2f, scale.y * 1.2f, 1f), 0.2f).SetEase(Ease.Linear));
	        sequence.Append(transform.DOScale(new Vector3(scale.x * 0.8f, scale.y * 0.8f, 1f), 0.1f).SetEase(Ease.Linear));
	        sequence.Append(transform.DOScale(new Vector3(scale.x * 1.2f, scale.y * 1.2f, 1f), 0.15f).SetEase(Ease.Linear));
	        sequence.Append(transform.DOScale(new Vector3(scale.x * 0.85f, scale.y * 0.85f, 1f), 0.1f).SetEase(Ease.Linear));
	        sequence.Append(transform.DOScale(new Vector3(scale.x * 1f, scale.y * 1f, 1f), 0.15f).SetEase(Ease.Linear));
	        sequence.Append(transform.DOScale(new Vector3(scale.x * 0.95f, scale.y * 0.95f, 1f), 0.1f).SetEase(Ease.Linear));
	        sequence.Append(transform.DOScale(new Vector3(scale.x * 1f, scale.y * 1f, 1f), 0.1f).SetEase(Ease.Linear));
	        sequence.Append(transform.DOScale(new Vector3(scale.x * 1f, scale.y * 1f, 1f), finishDelay));
	        sequence.AddCallbackIfNotNull(callback);
	    }

        /// <summary>
        /// Dips to 0.9, overshoots to 1.2, then returns to 1 over 0.575 s with the default ease and
        /// no callback.
        /// </summary>
        public static void DoSimpleScaleUnscale(this Transform transform)
        {
            var scale = transform.localScale;
            var sequence = DOTween.Sequence();

            sequence.Append(transform.DOScale(new Vector3(scale.x * 0.9f, scale.y * 0.9f, 1f), 0.125f));
            sequence.Append(transform.DOScale(new Vector3(scale.x * 1.2f, scale.y * 1.2f, 1f), 0.2f));
            sequence.Append(transform.DOScale(new Vector3(scale.x * 1f, scale.y * 1f, 1f), 0.25f));
        }

		public static void DoScaleDown(Transform transform, System.Action callback = null)
		{
			var scale = transform.localScale;
			var sequence = DOTween.Sequence();

			sequence.Append(transform.DOScale(new Vector3(scale.x * 1.2f, scale.y * 1.2f, 1f), 0.125f));
			// Vector3.forward is (0,0,1), so x and y collapse to zero while z stays 1. The object
			// remains active at zero size.
			sequence.Append(transform.DOScale(Vector3.forward, 0.2f));
			sequence.AddCallbackIfNotNull(callback);
		}

		public static void DoScaleUp(Transform transform, System.Action callback = null)
		{
			var scale = transform.localScale;
			// Hides the object at once. The scale read just before this becomes the final size, so
			// a transform that is already at zero scale stays at zero.
			transform.localScale = Vector3.forward;
			var sequence = DOTween.Sequence();

			sequence.Append(transform.DOScale(new Vector3(scale.x * 1.2f, scale.y * 1.2f, 1f), 0.125f));
			sequence.Append(transform.DOScale(new Vector3(scale.x, scale.y, 1f), 0.2f));
			sequence.AddCallbackIfNotNull(callback);
		}
	}
}
