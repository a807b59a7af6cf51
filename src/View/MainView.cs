/*
 * Hosts the current screen, made of an optional UI part under the UI root and an optional non-UI
 * part under the world root, and swaps both on each ChangeScreen. Init must set the two roots
 * before the first screen change. A change that has a game prefab while a game view is present
 * goes through a BetweenScreen transition; every other change fades. Update advances WorldClock by
 * frame time, and from Start on a coroutine dispatches MinutePassed once a minute.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using System.Collections;
using Velterel.View.Utils;
using Velterel.Constants;
using Velterel.View.Components;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation;
using Velterel.Service;

namespace Velterel.View
{
    public class MainView : EventView
    {
        private Transform _transformRoot;
        private Transform _transformRootUI;
        private BaseView _currentView;
        private BaseViewUI _currentViewUI;

        public void Init(Transform transfromRoot, Transform transfromRootUI)
        {
            _transformRoot = transfromRoot;
            _transformRootUI = transfromRootUI;
        }

        public void ChangeScreen(string uiPrefabPath, string nonUIPrefabPath, object parameters)
        {
            ChangeScreenImpl(uiPrefabPath, nonUIPrefabPath, parameters);
        }

        public void ChangeScreen(string uiPrefabPath, object parameters)
        {
            ChangeScreenImpl(uiPrefabPath, string.Empty, parameters);
        }

        protected override void Start()
        {
            base.Start();
            StartTimeTracking();
            dispatcher.Dispatch(MainViewEvent.Started);
        }

        private void Update()
        {
            WorldClock.Clock.AdvanceTime(Time.deltaTime);
        }

        private void StartTimeTracking()
        {
            StartCoroutine(TimeTrackerCoroutine());
        }

        /// <summary>
        /// Example: leaving a screen that has a game view for collectibles, which has a game
        /// prefab, uses the between-screen. Going from the UI-only game cover to the UI-only user
        /// chooser fades.
        /// </summary>
        private void ChangeScreenImpl(string uiPrefabPath, string nonUIPrefabPath, object parameters)
        {
            if (_currentView != null && !string.IsNullOrEmpty(nonUIPrefabPath))
            {
                ChangeScreenByBetweenScreen(uiPrefabPath, nonUIPrefabPath, parameters);
            }
            else
            {
                ChangeScreenByFading(uiPrefabPath, nonUIPrefabPath, parameters);
            }
        }

        private void CreateUIScreenIfMust(string uiPrefabPath, object parameters, bool setAsFirstSibling)
        {
            if (!string.IsNullOrEmpty(uiPrefabPath))
            {
                // Adding the new UI as first sibling puts it behind any UI still fading out, since
                // earlier siblings draw first.
                _currentViewUI = ViewUtil.Instantinate<BaseViewUI>(uiPrefabPath, _transformRootUI, setAsFirstSibling);
                _currentViewUI.StartWith(parameters);
            }
        }

        private void CreateNonUIScreenIfMust(string nonUIPrefabPath, object parameters)
        {
            if (!string.IsNullOrEmpty(nonUIPrefabPath))
            {
                // Receives _currentViewUI, so it must be created after the UI part. That value is
                // either the new UI or null, because every caller clears the old one first.
                _currentView = ViewUtil.Instantinate<BaseView>(nonUIPrefabPath, _transformRoot);              
                _currentView.StartWith(_currentViewUI, parameters);
            }
        }

        private void ChangeScreenByFading(string uiPrefabPath, string nonUIPrefabPath, object parameters)
        {
            // A UI-only screen is showing. The old UI fades out, or is destroyed at once if it has
            // no IFadingView, while the new one fades in behind it.
            if (_currentViewUI != null && _currentView == null)
            {
                FadeOutCurrentViewUI();
                CreateUIScreenIfMust(uiPrefabPath, parameters, true);
                CreateNonUIScreenIfMust(nonUIPrefabPath, parameters);
                if (_currentViewUI != null)
                {
                    FadeInCurrentViewUI();
                }
            }
            else
            {
                // Otherwise the old screens are destroyed after the fade duration and the new ones
                // are added on top. The very first screen, with no old UI, appears without fading
                // in.
                bool hasOldScreen = _currentViewUI != null;
                DestroyCurrentViews(Config.FadingDuration);
                CreateUIScreenIfMust(uiPrefabPath, parameters, false);
                CreateNonUIScreenIfMust(nonUIPrefabPath, parameters);
                if (hasOldScreen && _currentViewUI != null)
                {
                    FadeInCurrentViewUI();
                }
            }
        }

        private void FadeOutCurrentViewUI()
        {
            IFadingView fadingView = _currentViewUI.gameObject.GetComponent<IFadingView>();           
            if (fadingView != null)
            {
                fadingView.FadeOutAndDestroy(Config.FadingDuration, 0);
            }
            else
            {
                Destroy(_currentViewUI.gameObject);
            }            
            // Cleared right away so the next screen can take the field while the old object
            // finishes fading.
            _currentViewUI = null;
        }

        private void FadeInCurrentViewUI()
        {
            IFadingView fadingView = _currentViewUI.gameObject.GetComponent<IFadingView>();
            if (fadingView != null)
            {
                fadingView.FadeIn(Config.FadingDuration, 0);
            }            
        }

        private void ChangeScreenByBetweenScreen(string uiPrefabPath, string nonUIPrefabPath, object parameters)
        {
            SoundService.ProcessScreenSwitching();
            BetweenScreen betweenScreen = ViewUtil.Instantinate<BetweenScreen>(UIPrefabPathes.Common.BetweenScreen, _transformRootUI, false);
            betweenScreen.OnBetween = () =>
            {
                DestroyCurrentViews();
                CreateUIScreenIfMust(uiPrefabPath, parameters, false);
                CreateNonUIScreenIfMust(nonUIPrefabPath, parameters);
            };

            betweenScreen.Play();
        }

        private void DestroyCurrentViews(float delay = 0)
        {
            if (_currentView != null)
            {
                // Fields are nulled at once even with a delay, so new views can be assigned while
                // the old objects survive for delay seconds.
                Destroy(_currentView.gameObject, delay);
                _currentView = null;
            }
            if (_currentViewUI != null)
            {
                Destroy(_currentViewUI.gameObject, delay);
                _currentViewUI = null;
            }
        }

        private IEnumerator TimeTrackerCoroutine()
        {
            // Loops until the component is disabled or destroyed, which stops its coroutines.
            while (true)
            {
                yield return new WaitForSeconds(Const.OneMinuteInSeconds);
                dispatcher.Dispatch(MainViewEvent.MinutePassed);
            }
        }
    }
}
