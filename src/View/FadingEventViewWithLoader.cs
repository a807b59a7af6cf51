/*
 * UI base that plays a loading background when it starts. Subclasses fill _loadingParams in
 * SetLoadingParams and respond in LoadingFinishedHandler, and the loader is played with those
 * parameters.
 */
using Velterel.Constants;
using Velterel.View.Components;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View
{
    public abstract class FadingEventViewWithLoader : FadingEventView
    {
        protected LoadingBackground _loadingBackground;
        protected LoadingParams _loadingParams;

        public struct LoadingParams
        {
            public Color32 backgorundColor;
            public Color32 loaderColor;
            public float duration;
            public float delay;
            public bool finishOnTap;
        }

        protected override void Start()
        {
            base.Start();
            // This must run before Play below, which reads _loadingParams. Without an override,
            // the struct keeps its default values.
            SetLoadingParams();
            _loadingBackground = ViewUtil.Instantinate<LoadingBackground> (UIPrefabPathes.Common.LoadingBackground, transform);
            // The finish callback is attached before playback starts.
            _loadingBackground.OnFinished = LoadingFinishedHandler;
            _loadingBackground.Play(_loadingParams.backgorundColor, _loadingParams.loaderColor, _loadingParams.duration, _loadingParams.delay, _loadingParams.finishOnTap);
        }

        protected void ResumeLoader()
        {
            // Plays the loader again with the same parameters that were set at start.
            _loadingBackground.Play(_loadingParams.backgorundColor, _loadingParams.loaderColor, _loadingParams.duration, _loadingParams.delay, _loadingParams.finishOnTap);
        }

        protected virtual void LoadingFinishedHandler()
        {
            // The default versions of these hooks only log a warning.
            Debug.LogWarning("FadingEventViewWithLoader :: LoadingFinishedHandler not overrided yet");
        }

        protected virtual void SetLoadingParams()
        {
            Debug.LogWarning("FadingEventViewWithLoader :: SetLoadingParams not overrided yet");
        }
    }
}
