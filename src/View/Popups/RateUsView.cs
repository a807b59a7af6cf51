using System;
using System.Collections;
using Velterel.Constants;
using Velterel.Service;
using Velterel.View.Components;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.Popups
{
    /// <summary>
    /// Asks the parent to rate the app before it quits. Rating passes a parental gate first; the
    /// reward is a gift collectible, which plays on the outro's gift animation before the popup
    /// reports true. Closing reports false.
    /// </summary>
    public class RateUsView : FadingEventView, IPopup
    {
        private Transform _gamePopupsRoot;

        private Action<object> _onFinish;

        #region IPopup

        void IPopup.Show(Transform gamePopupsRoot, Action<object> OnFinish, object extraData)
        {
            _gamePopupsRoot = gamePopupsRoot;
            _onFinish = OnFinish;
            FadeIn(Config.FadingDuration);
        }

        #endregion

        #region UI

        public void OnRate()
        {
            var parentalGate = ViewUtil.Instantinate<ParentalGate>(UIPrefabPathes.Common.ParentalGate, transform, false);
            parentalGate.OnFinished = result =>
            {
                GameObject.Destroy(parentalGate.gameObject);
                if (result)
                {
                    AnalyticsService.Log(AnalyticsService.ParentalGatePassed, ParentalGate.RateUsTarget, string.Empty);
                    AnalyticsService.Log(AnalyticsService.RateUsPopupSelectedOK, string.Empty, string.Empty);
                    // The mediator marks the app as rated and asks for the gift; ShowGift follows.
                    dispatcher.Dispatch(RateUsEvent.WantCollectGift);
                }
                else
                {
                    AnalyticsService.Log(AnalyticsService.ParentalGateFailed, ParentalGate.RateUsTarget, string.Empty);
                    // The popup stays open, under the blocker the gate has just removed.
                    PopupSystem.Instance.AddFullScreenRaycastBlocker();
                }
            };
        }

        public void OnClose()
        {
            AnalyticsService.Log(AnalyticsService.RateUsPopupSelectedClose, string.Empty, string.Empty);
            StartCoroutine(FinishCoroutine(false));
        }

        #endregion

        #region Public

        /// <summary>
        /// Plays the collected gift on an outro placed in the game popups root, then finishes.
        /// </summary>
        public void ShowGift(string collectible)
        {
            var outro = ViewUtil.Instantinate<OutroView>(GamePrefabPathes.MiniGames.Outro, _gamePopupsRoot, false);
            outro.StartForRateUsGift(collectible, () =>
            {
                GameObject.Destroy(outro.gameObject);
                StartCoroutine(FinishCoroutine(true));
            });
        }

        #endregion

        #region Coroutines

        private IEnumerator FinishCoroutine(bool result)
        {
            FadeOut(Config.FadingDuration);
            yield return new WaitForSeconds(Config.FadingDuration);
            _onFinish(result);
        }

        #endregion
    }
}
