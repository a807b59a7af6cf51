/*
 * Runs a two-step fade on its own object. The coroutine adds a CanvasGroup if none exists, raises
 * its alpha from 0 to 1, calls OnBetween, lowers the alpha back to 0 and destroys the object.
 * OnBetween must therefore be set before Play is called.
 */
using System;
using System.Collections;
using UnityEngine;
using Velterel.Constants;

namespace Velterel.View.Components
{
    /// <summary>
    /// Screen transition: fades in over the whole screen, calls OnBetween while the screen is
    /// fully covered, fades out again and destroys itself.
    /// </summary>
    public class BetweenScreen : MonoBehaviour
    {
        /// <summary>
        /// Defaults to an empty action, so Play works without a handler.
        /// </summary>
        public Action OnBetween = () => { };

        public void Play()
        {
            StartCoroutine(PlayCoroutine());
        }

        private IEnumerator PlayCoroutine()
        {
            var canvasGroup = gameObject.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            // Yielding the inner coroutine waits until the fade finishes before OnBetween runs.
            yield return StartCoroutine(FadeCoroutine(canvasGroup, 0f, 1f, Config.FadingDuration));
            OnBetween();
            yield return StartCoroutine(FadeCoroutine(canvasGroup, 1f, 0f, Config.FadingDuration));
            Destroy(gameObject);
        }

        private IEnumerator FadeCoroutine(CanvasGroup canvasGroup, float alphaFrom, float alphaTo, float time)
        {
            float startTime = Time.time;
            while (Time.time < startTime + time)
            {
                canvasGroup.alpha = Mathf.Lerp(alphaFrom, alphaTo, (Time.time - startTime) / time);
                yield return null;
            }
            // Sets the exact target, because the last loop step stops short of it; a zero time
            // skips the loop entirely.
            canvasGroup.alpha = alphaTo;
        }
    }
}
