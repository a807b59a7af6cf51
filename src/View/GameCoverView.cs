/*
 * Runs the title screen: plays the localized app-name sound on start and, once its loader ends, by
 * time or by tap, plays a bounce sound and bumps the logo, dispatching Finished only after the
 * bump completes.
 */
using UnityEngine;
using UnityEngine.UI;

using Velterel.Service;
using Velterel.Constants;
using Velterel.View.Utils;

namespace Velterel.View
{
    public class GameCoverView : FadingEventViewWithLoader
    {
        [SerializeField] private Transform _transformLogo;
        
        protected override void Start()
        {
            base.Start();

            SoundService.PlayLocalizedSound("{0}_AppName");
        }
        
        #region FadingEventViewWithLoader implementation

        protected override void SetLoadingParams()
        {
            _loadingParams.backgorundColor = Colors.GameCoverBackgorundColor;
            _loadingParams.loaderColor = Colors.GameCoverLoaderColor;
            _loadingParams.duration = Config.GameCoverDuration;
            _loadingParams.delay = Config.GameCoverDelay;
            _loadingParams.finishOnTap = true;
        }

        protected override void LoadingFinishedHandler()
        {
            SoundService.PlaySound("sfx_ui_boing", SoundService.SoundType.SFX);
            TweensUtil.DoBumpV2(_transformLogo, () => 
            {
                // Dispatched inside the completion callback so the screen leaves only after the
                // logo animation ends.
                dispatcher.Dispatch(GameCoverEvent.Finished);
            },1f,0f);
        }

        #endregion
    }
}
