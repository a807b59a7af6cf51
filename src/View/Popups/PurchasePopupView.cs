/*
 * Base for purchase popups. A subclass implements SetPurchases and may override StartWith,
 * UpdateTexts and SetEventNames. Show runs SetPurchases, then SetEventNames, fades in and calls
 * StartWith with extraData. Buying opens a parental gate; a pass dispatches PurchasesEvent.WantBuy
 * with _purchaseType and finishes true. Finishing fades out over Config.FadingDuration and then
 * passes the result to the callback.
 */
using Velterel.Constants;
using Velterel.Model;
using Velterel.Service;
using Velterel.View.Components;
using Velterel.View.Utils;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Velterel.View.Popups
{
    public abstract class PurchasePopupView
        : FadingEventView, IPopup
    {
        #region Fields

        [SerializeField]
        protected Text _priceText;

        /// <summary>
        /// Never set in this base class. UpdateTexts and the WantBuy dispatch read it, so the
        /// subclass's SetPurchases, which Show calls first, is where it gets its value.
        /// </summary>
        protected Purchase.Type _purchaseType;

        private Action<object> _onFinish;

        /// <summary>
        /// True while a gate is open. OnBuy ignores presses then, so at most one gate exists at a
        /// time.
        /// </summary>
        private bool _parentalGateNow = false;
        private ParentalGate _parentalGate;

        protected string _analyticsOKEventName;
        protected string _analyticsCancelEventName;

        #endregion

        #region Methods

        protected abstract void SetPurchases();

        #endregion

        #region UI

        public void OnBuy()
        {
            if (!_parentalGateNow)
            {
                TryBuy();
            }
        }

        public void OnClose()
        {
            AnalyticsService.Log(_analyticsCancelEventName, string.Empty, string.Empty);

            Finish(false);
        }

        #endregion

        #region IPopup

        void IPopup.Show(Transform gamePopupsRoot, Action<object> OnFinish, object extraData)
        {
            _onFinish = OnFinish;
            SetPurchases();
            // Runs before StartWith, so an override of StartWith already sees the analytics event
            // names.
            SetEventNames();

            FadeIn(Config.FadingDuration);

            StartWith(extraData);
        }

        #endregion

        #region Protected functions

        protected virtual void StartWith(object extraData)
        {
            AnalyticsService.Log("StorePopupOpenedFromMainMenu", string.Empty, string.Empty);
        }

        protected virtual void UpdateTexts()
        {
            _priceText.text = PurchasesModel.PurchaseProductPrice(_purchaseType);
        }

        protected virtual void SetEventNames()
        {
            _analyticsOKEventName = "MainMenuPurchasePopupSelectedOK";
            _analyticsCancelEventName = "MainMenuPurchasePopupSelectedClose";
        }

        #endregion

        #region Update

        /// <summary>
        /// Refreshes the price label every frame, so a price that becomes available after Show
        /// still shows up.
        /// </summary>
        private void Update()
        {
            UpdateTexts();
        }

        #endregion

        #region Private functions

        private void TryBuy()
        {
            // The OK event is logged as soon as the gate opens, before its outcome is known.
            AnalyticsService.Log(_analyticsOKEventName, string.Empty, string.Empty);
            _parentalGate = ViewUtil.Instantinate<ParentalGate>(UIPrefabPathes.Common.ParentalGate, transform, false);
            _parentalGate.OnFinished = ParentalGateFinishedHandler;
            _parentalGateNow = true;
        }

        private void Finish(bool result)
        {
            StartCoroutine(FinishCoroutine(result));
        }

        #endregion

        #region Handlers

        /// <summary>
        /// On failure the popup finishes with false, the same way as Close.
        /// </summary>
        private void ParentalGateFinishedHandler(bool result)
        {
            GameObject.Destroy(_parentalGate.gameObject);
            _parentalGateNow = false;
            if (result)
            {
                dispatcher.Dispatch(PurchasesEvent.WantBuy, _purchaseType);
                Finish(true);
            }
            else
            {
                Finish(false);
            }
        }

        #endregion


        #region Coroutines

        /// <summary>
        /// _onFinish is assigned only in Show, so this must not run before Show has been called.
        /// </summary>
        private IEnumerator FinishCoroutine(bool result)
        {
            FadeOut(Config.FadingDuration);
            yield return new WaitForSeconds(Config.FadingDuration);
            _onFinish(result);
        }

        #endregion
    }
}
