/*
 * Presents a paged tutorial whose screens sit side by side in a container that slides horizontally
 * to the current step. Buttons, page toggles, swipes, taps and touch drags all change the page
 * through ChangeStep. Show lays out the screens, grows a circular background and wires the swipe
 * callbacks. Moving past the last step, pressing Escape or pressing close shrinks the background,
 * and when that tween completes the popup destroys itself and calls both the closed handler and
 * the finish callback. _isMoving blocks page changes during a slide, and _isClosing lets closing
 * begin only once.
 */
namespace Velterel.View.Popups
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;
	using Velterel.Utils;
	using Velterel.Constants;
	using Velterel.View.Components;
	using Velterel.Model;

	public class TutorialPopup: BaseViewUI, IPopup
	{
		[SerializeField] private Text _priceText;
		[SerializeField] private RectTransform _background;
		[SerializeField] private UICircle _uiCircle;
		[SerializeField] private Toggle[] _toggles;
		[SerializeField] BumpButton _buttonNext;
		[SerializeField] BumpButton _buttonPrev;
		[SerializeField] BumpButton _buttonSkip;
		[SerializeField] BumpButton _buttonOk;
		[SerializeField] private Transform _screensContainer;
		[SerializeField] private List<Transform> _screens;
		[SerializeField] private List<TouchDispatcher> _touchDispatchers;

		/// <summary>
		/// _prevStep is the screen to hide when the current slide finishes.
		/// </summary>
		int _step;
		int _prevStep;
		bool _isMoving;
		Action _onClosed;
		Vector2 _lastTouch;
		float _lastChangeStepTime;
		bool _interactionWasMade;
		bool _isClosing;
        Action<object> _onFinish;

		void IPopup.Show(Transform gamePopupsRoot, Action<object> OnFinish, object extraData)
		{
            _onFinish = OnFinish;
			InitSteps();
			ScaleBackground();
			UpdateButtons();
			InitTouchDispatchers();
		}

	    void Update()
	    {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnCloseButtonClicked();
            }
			if (TouchUtil.IsTouchBegin)
			{
				_lastTouch = TouchUtil.GetTouchPosition();
			}
			else if (TouchUtil.IsTouchEnd)
			{
				var pos = TouchUtil.GetTouchPosition();
				// The drag threshold is 10% of screen width: on a 1000-pixel screen, ending more
				// than 100 px left of the start advances and more than 100 px right goes back. A
				// shorter movement counts as a tap, which advances only between 200 and 800 px.
				if (pos.x < _lastTouch.x - Screen.width * 0.1f)
				{
					ChangeStep(1);
				}
				else if (pos.x > _lastTouch.x + Screen.width * 0.1f)
				{
					ChangeStep(-1);
				}
				else
				{
					if (pos.x > Screen.width * 0.2f && pos.x < Screen.width * 0.8f)
					{
						ChangeStep(1);
					}
				}
				_interactionWasMade = true;
			}
			if (!_interactionWasMade)
			{
				if (Time.time > _lastChangeStepTime + Config.TutorialSkipTime)
				{
					_lastChangeStepTime = Time.time;
				}
			}
	    }

		public void OnPrevClick()
		{
			ChangeStep(-1);
		}

		public void OnNextClick()
		{
			ChangeStep(1);
		}

		/// <summary>
		/// Takes the last toggle that is on and turns it into a delta. For example, from step 0
		/// picking toggle 2 gives ChangeStep(2); with none on at step 0 the delta is -1, which
		/// ChangeStep ignores.
		/// </summary>
		public void OnToggleClick()
		{
			var step = -1;
			for (var i = 0; i < _toggles.Length; i++)
			{
				if (_toggles[i].isOn)
				{
					step = i;
				}
			}
			ChangeStep(step - _step);
		}

		public void SetClosedHandler(Action callback)
		{
			_onClosed = callback;
		}

		public void PressNext()
		{
			_buttonNext.BumpPress();
		}

		public void PressPrev()
		{
			_buttonPrev.BumpPress();
		}

		public void OnCloseButtonClicked()
		{
			if (_isClosing)
			{
				return;
			}
			_isClosing = true;
			UnscaleBackground ();
		}


		/// <summary>
		/// Unity defers Destroy until after the current frame, so both callbacks still run on this
		/// instance.
		/// </summary>
		void OnBackgroundUnscaled()
		{
			Destroy(gameObject);
			if (_onClosed != null)
			{
				_onClosed();
			}
            if (_onFinish != null)
            {
                _onFinish(null);
            }
		}

		void InitTouchDispatchers()
		{
			for (var i = 0; i < _touchDispatchers.Count; i++)
			{
				_touchDispatchers[i].OnSwipe = OnSwipe;
			}
		}

		void ScaleBackground ()
		{
			// Tweens the circle's sizeFactor up to 1 over 0.7 seconds; SetTarget ties the tween to
			// the circle.
			DOTween.To(() => _uiCircle.sizeFactor, x => _uiCircle.sizeFactor = x, 1f, 0.7f).SetEase(Ease.InCubic).SetTarget(_uiCircle);
		}

		void UnscaleBackground ()
		{
			DOTween.To(() => _uiCircle.sizeFactor, x => _uiCircle.sizeFactor = x, 0f, 0.7f).SetEase(Ease.InCubic).SetTarget(_uiCircle).OnComplete(OnBackgroundUnscaled);
		}

		void InitSteps()
		{
		    for (var i = 0; i < _screens.Count; i++)
		    {
		        // Screens are 1.5 screen widths apart; on a 1080-pixel screen they sit at x 0,
		        // 1620, 3240. Sliding the container to -step × 1.5 × width brings the current
		        // screen to x 0.
		        _screens[i].transform.localPosition = new Vector3(i * 1.5f * Screen.width, 0);
		    }
            _screensContainer.transform.localPosition = new Vector3(0, _screensContainer.transform.localPosition.y, _screensContainer.transform.localPosition.z);
		}

		void OnSwipe(TouchUtil.SwipeDirection direction)
		{
			switch (direction)
			{
				case TouchUtil.SwipeDirection.Left:
					ChangeStep(1);
					break;
				case TouchUtil.SwipeDirection.Right:
					ChangeStep(-1);
					break;
			}
		}

		/// <summary>
		/// Takes a delta, not an index. The call is ignored during a slide, for a zero delta, or
		/// for -1 on the first page, and +1 on the last page closes the popup; any other result is
		/// clamped to the valid range.
		/// </summary>
		void ChangeStep(int step)
		{
			if (_isMoving)
			{
				return;
			}
			if (_step == 0 && step == -1 || step == 0)
			{
				return;
			}
			if (_step == _screens.Count - 1 && step == 1)
			{
				OnCloseButtonClicked();
				return;
			}
			_prevStep = _step;
            _step += step;
			if (_step < 0)
			{
				_step = 0;
			}
			if (_step > _screens.Count - 1)
			{
				_step = _screens.Count - 1;
			}
			// The target screen is shown before the slide, and the previous one is hidden in
			// OnScrolled once the slide ends.
			_screens[_step].gameObject.SetActive(true);
			if (_step == _screens.Count - 1)
			{
				// Puts the bundle price into the placeholder token, using a fixed fallback when
				// the store returns null or empty. Once the token has been replaced, later visits
				// leave the text unchanged.
				var bundlePrice = PurchasesModel.PurchaseProductPrice(Purchase.Type.PremiumBundle);
                Debug.Log("Tutorial price - " + bundlePrice);
			    if (string.IsNullOrEmpty(bundlePrice))
			    {
			        bundlePrice = "$5.99";
			    }
                _priceText.text = _priceText.text.Replace("<Product_$Price$_dont_translate>", bundlePrice);
			}
			var target = _screensContainer.transform;
			_isMoving = true;
			// Kills any running tween on the container before starting the new slide.
			target.DOKill();
			target.DOLocalMoveX(-_step * Screen.width * 1.5f, 0.3f).SetEase(Ease.InOutQuad).OnComplete(OnScrolled);
			_toggles[_step].isOn = true;
			UpdateButtons();
		}

		void OnScrolled()
		{
			_screens[_prevStep].gameObject.SetActive(false);
			_isMoving = false;
		}

		void UpdateButtons()
		{
			// Skip and next show on every page except the last, while ok shows only on the last
			// page; prev is not changed here.
			_buttonSkip.gameObject.SetActive(_step < _screens.Count - 1);
			_buttonOk.gameObject.SetActive(_step == _screens.Count - 1);
			_buttonNext.gameObject.SetActive(_step < _screens.Count - 1);
		}
	}
}
