using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Velterel.Utils;

namespace Velterel.View.Components
{
    /// <summary>
    /// Coloured background with a loader that fills over a set time and then reports through
    /// OnFinished. Stop ends it without reporting; Play may start it again afterwards.
    /// </summary>
    public class LoadingBackground : MonoBehaviour
    {
        [SerializeField] private Graphic _background;
        [SerializeField] private Image _loader;

        public Action OnFinished = () => { };

        private Coroutine _loading;

        /// <summary>
        /// After delay the loader runs for duration, then OnFinished is called. With finishOnTap,
        /// a tap (also during the delay) finishes it at once.
        /// </summary>
        public void Play(Color32 background, Color32 loader, float duration, float delay, bool finishOnTap)
        {
            Stop();
            if (_background != null)
            {
                _background.color = background;
            }
            if (_loader != null)
            {
                _loader.color = loader;
            }
            _loading = StartCoroutine(LoadingCoroutine(duration, delay, finishOnTap));
        }

        /// <summary>
        /// Empties the loader.
        /// </summary>
        public void Reset()
        {
            SetProgress(0f);
        }

        /// <summary>
        /// Ends the loading; OnFinished is not called.
        /// </summary>
        public void Stop()
        {
            if (_loading != null)
            {
                StopCoroutine(_loading);
                _loading = null;
            }
        }

        private IEnumerator LoadingCoroutine(float duration, float delay, bool finishOnTap)
        {
            SetProgress(0f);
            float startTime = Time.time;
            while (Time.time < startTime + delay + duration)
            {
                if (finishOnTap && TouchUtil.IsTouchBegin)
                {
                    break;
                }
                if (Time.time > startTime + delay)
                {
                    SetProgress((Time.time - startTime - delay) / duration);
                }
                yield return null;
            }
            SetProgress(1f);
            _loading = null;
            OnFinished();
        }

        private void SetProgress(float progress)
        {
            if (_loader != null)
            {
                _loader.transform.localScale = new Vector3(progress, 1f, 1f);
            }
        }
    }
}
