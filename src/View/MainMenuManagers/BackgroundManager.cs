/*
 * Drives a two-layer parallax background for the main menu. The back image is scaled to the view
 * height and the front image to 10 units tall, and each moves across its own x range as the menu
 * scrolls. CreateBackground must run before StartAnimation or ReactOnScroll, because it computes
 * the scroll range and both layers' limits. A scroll value is mapped through the shared range to a
 * 0–1 fraction, then to each layer's x.
 */
using UnityEngine;
using DG.Tweening;
using Velterel.View.Utils;
using Velterel.Constants;
using Velterel.View.Components;

namespace Velterel.View.MainMenuManagers
{
	public class BackgroundManager
	{
		#region Fields

		private Transform _transformRoot;
		private float _minScrollX;
		private float _maxScrollX;

		private float _minBackBackgroundX;
		private float _maxBackBackgroundX;
		private float _minFrontBackgroundX;
		private float _maxFrontBackgroundX;

		private Transform _transformBackBackground;
		private Transform _transformFrontBackground;

		private Sequence _introSequence;

		#endregion

		#region Init

		public BackgroundManager(Transform transformRoot)
		{
			_transformRoot = transformRoot;
		}

		#endregion

		#region Public API

		public void CreateBackground()
		{
			InitValues();
			CreateBackBackground();
			CreateFrontBackground();
			SetStartPositions();
		}


		public void StartAnimation()
		{
			// Target for scroll 0. On the first show the layers glide there from their start
			// positions; on later visits they jump there in 0.01 s.
			var backX = GetBackgroundX(0, _minBackBackgroundX, _maxBackBackgroundX);
			var frontX = GetBackgroundX(0, _minFrontBackgroundX, _maxFrontBackgroundX);

			if (!Config.MainMenuIntroAnimationWasPlayed)
			{
				_introSequence = DOTween.Sequence();
				_introSequence.Insert(0, _transformBackBackground.DOLocalMoveX(backX, Config.MainMenuStartAnimationTime).SetEase(Ease.Linear));
				_introSequence.Insert(0, _transformFrontBackground.DOLocalMoveX(frontX, Config.MainMenuStartAnimationTime).SetEase(Ease.Linear));
			}
			else
			{
				_transformBackBackground.DOLocalMoveX(backX, 0.01f).SetEase(Ease.Linear);
				_transformFrontBackground.DOLocalMoveX(frontX, 0.01f).SetEase(Ease.Linear);
			}
		}


		public void ReactOnScroll(float scrollX)
		{
			if (_introSequence != null)
			{
				// Completing the intro before dropping it means no tween is still moving the
				// layers when the scroll position below is applied.
				_introSequence.Kill(true);
				_introSequence = null;
			}

			var backX = GetBackgroundX(scrollX, _minBackBackgroundX, _maxBackBackgroundX);
			var frontX = GetBackgroundX(scrollX, _minFrontBackgroundX, _maxFrontBackgroundX);

			_transformBackBackground.localPosition = new Vector3(backX, 0, 100);
			_transformFrontBackground.localPosition = new Vector3(frontX, 1, 99);
		}

		#endregion

		#region Private API

		private void InitValues()
		{
			// Example: TotalWidth 40 and ViewWidth 10 give a max of 35 / 30 ≈ 1.167 and a min of ≈
			// -0.167, a range centred on 0.5.
			_maxScrollX = (RobotHandManager.TotalWidth - ViewValues.ViewWidthHalf) / (RobotHandManager.TotalWidth - ViewValues.ViewWidth);
			_minScrollX = 1f - _maxScrollX;
		}


		private void CreateBackBackground()
		{
			var backBackground = ViewUtil.CreateSimpleMesh("BackBackground", TexturePathes.MainMenuDirectory + "background_1");

			var size = backBackground.GetComponent<MeshRenderer>().bounds.size;
			var scale = ViewValues.ViewHeight / size.y;

			_transformBackBackground = backBackground.transform;
			_transformBackBackground.SetParent(_transformRoot, false);
			_transformBackBackground.localScale = new Vector3(scale, scale, 1);

			// The extra 15 shortens the back layer's travel, max minus min, to its scaled width
			// minus the view width minus 15.
			_minBackBackgroundX = ViewValues.ViewWidthHalf - size.x * scale + 15;
			_maxBackBackgroundX = -ViewValues.ViewWidthHalf;
		}


		private void CreateFrontBackground()
		{
			var frontBackground = ViewUtil.CreateSimpleMesh("FrontBackground", TexturePathes.MainMenuDirectory + "background_2");

			var size = frontBackground.GetComponent<MeshRenderer>().bounds.size;
			var scale = 10f / size.y;

			_transformFrontBackground = frontBackground.transform;
			_transformFrontBackground.SetParent(_transformRoot, false);
			_transformFrontBackground.localScale = new Vector3(scale, scale, 1);

			_minFrontBackgroundX = ViewValues.ViewWidthHalf - size.x * scale;
			_maxFrontBackgroundX = -ViewValues.ViewWidthHalf;
		}


		private void SetStartPositions()
		{
			// Both layers start at their max x, the position for the low end of the scroll range.
			_transformBackBackground.localPosition = new Vector3(_maxBackBackgroundX, 0, 100);
			_transformFrontBackground.localPosition = new Vector3(_maxFrontBackgroundX, 1, 99);
		}

		private float GetBackgroundX(float scrollX, float minX, float maxX)
		{
			// InverseLerp clamps t to 0..1, so scrolling past the range holds the layers at their
			// limits. With the example range, scroll 0 gives t = 0.167 / 1.333 = 0.125.
			var t = Mathf.InverseLerp(_minScrollX, _maxScrollX, scrollX);

			return Mathf.Lerp(maxX, minX, t);
		}

		#endregion
	}
}
