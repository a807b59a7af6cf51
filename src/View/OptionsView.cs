/*
 * Runs the options screen: it connects its settings, stats and more subviews to its dispatcher and
 * handles Home, Escape and the store popup. StartWith must run first, because it attaches the
 * subview callbacks. Each callback dispatches one event. The three user buttons all send
 * WantEditUsers, each with a different ChooseUserView.Type payload.
 */
using System;
using Velterel.Constants;
using static Velterel.Controller.ScreensEventPayloads;
using UnityEngine;
using Velterel.Service;
using Velterel.View.OptionsSubviews;
using Velterel.Model;
using Velterel.View.Components;

namespace Velterel.View
{
    public class OptionsView : FadingEventView
    {
        [SerializeField]
        private SettingsSubview _settingsSubview;
        [SerializeField]
        private StatsSubview _statsSubview;
        [SerializeField]
        private MoreSubview _moreSubview;
        [SerializeField]
        private BumpButton _storeButton;

        /// <summary>
        /// False while the store popup is open, so Escape cannot leave the screen from behind it;
        /// the popup's callback sets it back to true.
        /// </summary>
        private bool _isActive = true;

        public void OnHomeClicked()
        {
            AnalyticsService.Log("MainMenuOpened");
            dispatcher.Dispatch(OptionsEvent.HomeClicked);
        }

        public void OnStoreClicked()
        {
            ShowStore();
        }

        public override void StartWith(object parameters)
        {
            // The cast throws if parameters is not an OpenOptions.
            var opts = ((OpenOptions)parameters).Options;
            AnalyticsService.Log("OptionsMenuOpened");
            _settingsSubview.StartWith(opts);
            _settingsSubview.OnLanguageClicked = () => { dispatcher.Dispatch(OptionsEvent.WantChooseLanguage); };
            _settingsSubview.OnManageUsersClicked = () => { dispatcher.Dispatch(OptionsEvent.WantEditUsers, ChooseUserView.Type.FromOptionsManage); };
            _settingsSubview.OnSelectUserClicked = () => { dispatcher.Dispatch(OptionsEvent.WantEditUsers, ChooseUserView.Type.FromOptionsSelect); };
            _settingsSubview.OnAddUserClicked = () => { dispatcher.Dispatch(OptionsEvent.WantEditUsers, ChooseUserView.Type.FromOptionsAdd); } ;
            _statsSubview.OnResetStatsClicked = () => { dispatcher.Dispatch(OptionsEvent.WantResetStats); };
            _moreSubview.OnRestorePurchasesClicked = () => { dispatcher.Dispatch(PurchasesEvent.RestorePurchases); };
        }

        public void StartWith(Options options)
        {
        }

        private void ShowStore()
        {
            _isActive = false;
            AnalyticsService.Log("StoreFromOptionsSelected");
            PopupSystem.Instance.Show(PopupType.Store, null, (data) =>
            {
                _isActive = true;
            });
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && _isActive)
            {
                // Escape takes the same path as the Home button, so it logs the same analytics
                // event and dispatches the same event.
                OnHomeClicked();
            }
        }
    }
}
