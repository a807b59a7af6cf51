/*
 * Drives the language confirmation screen, which sits on a timed loading background. StartWith
 * reads whether the screen came from options and the current language. Start then shows the flag
 * panel (every flag at once when from options) and keeps the label and chosen language in step
 * with the panel. Confirm dispatches Confirmed with the chosen language, and Change hides its
 * button and reveals every flag. When the loader finishes with no input, it logs that and presses
 * the confirm button itself.
 */
using UnityEngine;
using UnityEngine.UI;

using Velterel.Service;
using Velterel.Constants;
using Velterel.View.Components;
using Velterel.View.Utils;
using DG.Tweening;
using Velterel.View.ConfirmLanguage;
using static Velterel.Controller.ScreensEventPayloads;
using Velterel.Model;

namespace Velterel.View
{
    public class ConfirmLanguageView : FadingEventViewWithLoader
    {
        [SerializeField] private BumpButton _buttonChange;
        [SerializeField] private BumpButton _buttonConfirm;
        [SerializeField] private LanguagesPanel _languagesPanel;
        [SerializeField] private Text _textLanguage;

        private bool _fromOptions = false;
        /// <summary>
        /// Overwritten in StartWith by the current language.
        /// </summary>
        private LocalizationLanguage _language = LocalizationLanguage.English_UK;

        public void OnConfirmClick()
        {
            AnalyticsService.Log("LanguageScreenConfirm", string.Empty, string.Empty);

            StopLoadingBackgroundIfExist();

            dispatcher.Dispatch(ConfirmLanguageEvent.Confirmed, _language);
        }

        public void OnChangeClick()
        {
            AnalyticsService.Log("LanguageScreenChange", string.Empty, string.Empty);

            StopLoadingBackgroundIfExist();

            _buttonChange.gameObject.SetActive(false);
            _languagesPanel.ShowAll();
        }

        #region override

        /// <summary>
        /// Start reads the values stored here, so this must run before Start.
        /// </summary>
        public override void StartWith (object parameters)
        {
            var payload = (OpenConfirmLanguage)parameters;
            _fromOptions = payload.IsFromOptions;
            _language = LocalizationModel.CurrentLanguage;
        }

        protected override void Start()
        {
            base.Start();

            _languagesPanel.ShowFor(_language, _fromOptions);

            // Each new selection updates both the value Confirm will dispatch and the label text.
            _languagesPanel.OnLanguageSelected = (LocalizationLanguage language) =>
            {
                _language = language;
                
                _textLanguage.text = LocalizationModel.GetStringFor(language.ToString());
            };

            _languagesPanel.OnConfirmed = () =>
            {
                // Clicking the selected flag confirms only once every flag is showing; otherwise
                // it presses the change button, which then reveals them.
                if (_languagesPanel.IsShowed)
                {
                    // Reuses the idle path, so this click also logs the no-action event before
                    // pressing confirm.
                    LoadingFinishedHandler();
                }
                else
                {
                    _buttonChange.BumpPress(true);
                }
            };

            _textLanguage.text = LocalizationModel.GetStringFor(_language.ToString());

            // From options every flag is already shown, so the change button has no use and the
            // loader is stopped.
            if(_fromOptions){
                _buttonChange.gameObject.SetActive(false);
                StopLoadingBackgroundIfExist();
            }
        }

        #endregion

        #region FadingEventViewWithLoader implementation

        protected override void SetLoadingParams()
        {
            _loadingParams.backgorundColor = Colors.ConfirmLanguageBackgorundColor;
            _loadingParams.loaderColor = Colors.ConfirmLanguageLoaderColor;
            _loadingParams.duration = Config.ConfirmLanguageDuration;
            _loadingParams.delay = Config.ConfirmLanguageDelay;
            // Unlike the cover screen, a tap does not end the loader here.
            _loadingParams.finishOnTap = false;
        }

        protected override void LoadingFinishedHandler()
        {
            AnalyticsService.Log("LanguageScreenNoAction", string.Empty, string.Empty);

            _buttonConfirm.BumpPress(true);
        }

        #endregion

        /// <summary>
        /// Both calls run only when a loading background exists.
        /// </summary>
        private void StopLoadingBackgroundIfExist(){
            if(_loadingBackground != null){
                _loadingBackground.Reset();
                _loadingBackground.Stop();
            }
        }
    }
}
