/*
 * A cross-promotion popup with a scripted entrance, periodic bump effects and a store link behind
 * a parental gate. Show wires both subviews' OnWantDownload to OnDownloadClick, logs the opening
 * and starts three coroutines: the entrance sequence and two endless bump loops. Close and
 * background clicks are ignored until the entrance clears _isShowInNow. Closing records the
 * session close, fades out for 0.5 s and reports null. A passed gate opens the store page, marks
 * the link in CrossPromoModel and then goes through the same close path; so does a third failed
 * gate.
 */
using DG.Tweening;
using Velterel.Constants;
using Velterel.Model;
using Velterel.Service;
using Velterel.View.Components;
using Velterel.View.Popups.CrossPromoSubviews;
using Velterel.View.Utils;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Velterel.View.Popups
{
    public class CrossPromoView : FadingEventView, IPopup
    {
        #region Fields

        [SerializeField]
        private CharactersSubview _charactersSubview;

        [SerializeField]
        private TracingSubview _tracingSubview;

        [SerializeField]
        private Graphic _background;

        [SerializeField]
        private Graphic _closeButton;

        [SerializeField]
        private Transform _bottom;

        [SerializeField]
        private Transform _lio;

        [SerializeField]
        private Transform _lioHands;

        [SerializeField]
        private Transform _bubble;

        [SerializeField]
        private Transform _logo;

        [SerializeField]
        private Transform _icon;

        [SerializeField]
        private Transform _thingLeft, _thingRight;

        [SerializeField]
        private BumpButton _bumpLogo;

        private Action<object> _onFinish;

        /// <summary>
        /// Counts failed gates for this popup. Only the count reaching exactly 3 triggers a close
        /// attempt; later failures do not.
        /// </summary>
        private int _parentalFails = 0;

        /// <summary>
        /// True until the entrance coroutine finishes. While it is true every close request is
        /// dropped, including those from the gate handler.
        /// </summary>
        private bool _isShowInNow = true;

        #endregion

        #region UI

        public void OnCloceClick()
        {
            if (!_isShowInNow)
            {
                StartCoroutine(FinishCoroutine());
            }
        }

        public void OnBackgroundClick()
        {
            if (!_isShowInNow)
            {
                StartCoroutine(FinishCoroutine());
            }
        }

        public void OnDownloadClick()
        {
            AnalyticsService.Log("CrossPromoAppTap", string.Empty, string.Empty);

            var parentalGate = ViewUtil.Instantinate<ParentalGate>(UIPrefabPathes.Common.ParentalGate, transform, false);
            parentalGate.OnFinished = result =>
            {
                GameObject.Destroy(parentalGate.gameObject);
                // The blocker is added for both outcomes, right after the gate is destroyed.
                PopupSystem.Instance.AddFullScreenRaycastBlocker();
                if (result)
                {
                    AnalyticsService.Log("CrossPromoParentalGateSuccess", string.Empty, string.Empty);
                    Application.OpenURL("https://itunes.apple.com/app/123-awesome-park-numbers/id1140088345");

                    CrossPromoModel.MarkAsWasLink();

                    // Passes through the entrance guard, so during the entrance the store page
                    // opens but the popup stays up.
                    OnCloceClick();
                }
                else
                {
                    AnalyticsService.Log("CrossPromoParentalGateFail", string.Empty, string.Empty);
                    ++_parentalFails;
                    if (_parentalFails == 3)
                    {
                        OnCloceClick();
                    }
                }
            };
        }

        #endregion

        #region IPopup

        void IPopup.Show(Transform gamePopupsRoot, Action<object> OnFinish, object extraData)
        {
            _onFinish = OnFinish;

            // Both subviews start the same gate flow: one when the ship animation ends, the other
            // when the tracing demo ends.
            _charactersSubview.OnWantDownload = OnDownloadClick;
            _tracingSubview.OnWantDownload = OnDownloadClick;

            AnalyticsService.Log("CrossPromoOpened", string.Empty, string.Empty);

            ShowIn();
        }

        #endregion

        #region Private functions

        private void ShowIn()
        {
            StartCoroutine(ShowInCoroutine());
            // The bump loops never exit on their own; they stop only when Unity stops this
            // object's coroutines, as it does when the object is disabled or destroyed.
            StartCoroutine(BumpLogoCoroutine());
            StartCoroutine(BumpIconCoroutine());
        }

        #endregion

        #region Coroutine

        private IEnumerator ShowInCoroutine()
        {
            // Multiplying by white with zero alpha keeps the RGB and zeroes the alpha, so the
            // background fades from transparent to its original colour.
            var white0 = new Color(1f, 1f, 1f, 0f);
            var backgroundColor = _background.color;
            // Rest positions are captured before everything is pushed offscreen. _bottom uses
            // world y and _lio local y, matching the tweens below.
            var bottomY = _bottom.position.y;
            var lioY = _lio.localPosition.y;

            _background.color = backgroundColor * white0;
            _closeButton.color = white0;
            _bottom.position = _bottom.position - 900 * Vector3.up;
            _lio.localPosition = _lio.localPosition - 670 * Vector3.up;
            _thingLeft.localScale = Vector3.zero;
            _thingRight.localScale = Vector3.zero;
            _bubble.localScale = Vector3.zero;
            _logo.localScale = Vector3.zero;
            _icon.localScale = Vector3.zero;
            _lioHands.gameObject.SetActive(false);

            _background.DOColor(backgroundColor, 0.5f);

            yield return new WaitForSeconds(0.5f);



            // The bottom starts 900 below its rest position. It first rises to 180 below rest in
            // 0.3 s, then springs to rest over 0.8 s.
            _bottom.DOMoveY(bottomY - 180, 0.3f).SetEase(Ease.InQuart).OnComplete(() =>
            {
                _bottom.DOMoveY(bottomY, 0.8f).SetEase(Ease.OutElastic);
            });

            // The character's move begins 0.8 s later, while the bottom is still settling: its
            // tweens run 0.3 + 0.8 = 1.1 s.
            yield return new WaitForSeconds(0.8f);
            _lioHands.gameObject.SetActive(true);
            // Starts 670 below rest and rises to 360 below in 0.25 s, then reaches rest with
            // overshoot. The bubble pops in with a sound only after that.
            _lio.DOLocalMoveY(lioY - 360, 0.25f).SetEase(Ease.InQuart).OnComplete(() =>
            {
                _lio.DOLocalMoveY(lioY, 0.25f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    _bubble.DOScale(Vector3.one, 0.3f);
                    SoundService.PlaySound("Common/CloudPopup", SoundService.SoundType.SFX);
                });
            });

            _closeButton.DOColor(Color.white, 0.5f);

            yield return new WaitForSeconds(0.5f);

            // Staggered pop-ins: each starts 0.4 s after the previous one but lasts 0.5 s, so they
            // overlap.
            _thingLeft.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(0.4f);

            _thingRight.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(0.4f);

            _logo.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(0.4f);

            _icon.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(0.4f);
            // Cleared 3.4 s after the coroutine starts (0.5 + 0.8 + 0.5 + 0.4 × 4); only from this
            // point can the popup be closed.
            _isShowInNow = false;
        }

        private IEnumerator BumpLogoCoroutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(5f);
                TweensUtil.DoBump(_bumpLogo.transform);
            }
        }

        private IEnumerator BumpIconCoroutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(3f);
                TweensUtil.DoBump(_icon.transform);
            }
        }

        /// <summary>
        /// Marks the promo closed for this session and logs it before the fade, then reports null
        /// after 0.5 s.
        /// </summary>
        private IEnumerator FinishCoroutine()
        {
            CrossPromoModel.MarkAsWasClosedCurrentSession();
            AnalyticsService.Log("CrossPromoClosed", string.Empty, string.Empty);
            FadeOut(0.5f);
            yield return new WaitForSeconds(0.5f);
            _onFinish(null);
        }


        #endregion
    }
}
