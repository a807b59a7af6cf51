/*
 * Runs time-based fades as Unity coroutines on mesh vertex colours, UI Graphic colours and
 * CanvasGroup alpha. Each public method returns at once and starts a private coroutine on the
 * MonoBehaviour passed in, so the fade runs over later frames on that component. The mesh and
 * Graphic fades wait `delay`, set the start value, interpolate each frame by elapsed Time.time
 * over `time`, snap to the end value, then wait `finishDelay` before calling the optional
 * callback. The CanvasGroup fades all run one shared coroutine and may then deactivate or destroy
 * the host GameObject.
 */
using Velterel.Utils;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Velterel.View.Utils
{
    public static class FadingUtil
    {
        /// <summary>
        /// The mesh is changed in place through MeshUtil, so every user of this Mesh instance sees
        /// the fade.
        /// </summary>
        public static void FadeMesh(Mesh mesh, MonoBehaviour monoBehaviour, Color colorStart, Color colorEnd, float time, Action OnFinish = null, float delay = 0.0f, float finishDelay = 0.0f)
        {
            monoBehaviour.StartCoroutine(FadeMeshCoroutine(mesh, colorStart, colorEnd, time, OnFinish, delay, finishDelay));
        }

        public static void FadeMeshAlpha(Mesh mesh, MonoBehaviour monoBehaviour, float alphaStart, float alphaEnd, float time, Action OnFinish = null, float delay = 0.0f, float finishDelay = 0.0f)
        {
            monoBehaviour.StartCoroutine(FadeMeshAlphaCoroutine(mesh, alphaStart, alphaEnd, time, OnFinish, delay, finishDelay));
        }

        public static void FadeGraphic(Graphic graphic, MonoBehaviour monoBehaviour, Color colorStart, Color colorEnd, float time, Action OnFinish = null, float delay = 0.0f, float finishDelay = 0.0f)
        {
            monoBehaviour.StartCoroutine(FadeGraphicCoroutine(graphic, colorStart, colorEnd, time, OnFinish, delay, finishDelay));
        }

        public static void FadeIn(CanvasGroup canvasGroup, MonoBehaviour monoBehaviour, float time, float delay = 0.0f)
        {
            monoBehaviour.StartCoroutine(FadeInCoroutine(monoBehaviour, canvasGroup, time, delay));
        }

        public static void FadeOut(CanvasGroup canvasGroup, MonoBehaviour monoBehaviour, float time, float delay = 0.0f)
        {
            monoBehaviour.StartCoroutine(FadeOutCoroutine(monoBehaviour, canvasGroup, time, delay));
        }

        public static void FadeOutAndDeactivate(CanvasGroup canvasGroup, MonoBehaviour monoBehaviour, float time, float delay = 0.0f)
        {
            monoBehaviour.StartCoroutine(FadeOutAndDeactivateCoroutine(monoBehaviour, canvasGroup, time, delay));
        }

        public static void FadeOutAndDestroy(CanvasGroup canvasGroup, MonoBehaviour monoBehaviour, float time, float delay = 0.0f)
        {
            monoBehaviour.StartCoroutine(FadeOutAndDestroyCoroutine(monoBehaviour, canvasGroup, time, delay));
        }

        #region Coroutines
        private static IEnumerator FadeMeshCoroutine(Mesh mesh, Color colorStart, Color colorEnd, float time, Action OnFinish, float delay, float finishDelay)
        {
            // The start colour is applied only after the delay, so the mesh keeps its current
            // colours while waiting.
            yield return new WaitForSeconds(delay);

            MeshUtil.ChangeVerticesColor(mesh, colorStart);
            float startTime = Time.time;
            // With `time` at 0 or below the loop never runs, so the division below never sees zero
            // and the fade jumps straight to `colorEnd`.
            while (Time.time < startTime + time)
            {
                // The fraction is elapsed over total time; with time 2 and 0.5 s elapsed, the
                // colour is 25% of the way from start to end.
                MeshUtil.ChangeVerticesColor(mesh, Color.Lerp(colorStart, colorEnd, (Time.time - startTime) / time));
                yield return null;
            }

            // The last loop frame lands short of 1, so the end colour is set here to finish
            // exactly on it.
            MeshUtil.ChangeVerticesColor(mesh, colorEnd);

            yield return new WaitForSeconds(finishDelay);
            // The callback runs only after `finishDelay`, not when the colour reaches its end.
            CallbackUtil.CallIfNotNull(OnFinish);
        }

        private static IEnumerator FadeMeshAlphaCoroutine(Mesh mesh, float alphaStart, float alphaEnd, float time, Action OnFinish, float delay, float finishDelay)
        {
            yield return new WaitForSeconds(delay);

            MeshUtil.ChangeVerticesAlpha(mesh, alphaStart);
            float startTime = Time.time;
            while (Time.time < startTime + time)
            {
                // Mathf.Lerp clamps the fraction to 0..1, so a late frame cannot overshoot
                // `alphaEnd`.
                MeshUtil.ChangeVerticesAlpha(mesh, Mathf.Lerp(alphaStart, alphaEnd, (Time.time - startTime) / time));
                yield return null;
            }

            MeshUtil.ChangeVerticesAlpha(mesh, alphaEnd);

            yield return new WaitForSeconds(finishDelay);
            CallbackUtil.CallIfNotNull(OnFinish);
        }

        private static IEnumerator FadeGraphicCoroutine(Graphic graphic, Color colorStart, Color colorEnd, float time, Action OnFinish, float delay, float finishDelay)
        {
            yield return new WaitForSeconds(delay);

            // Same timing as the mesh fades, but writes Graphic.color directly.
            graphic.color = colorStart;
            float startTime = Time.time;
            while (Time.time < startTime + time)
            {
                graphic.color = Color.Lerp(colorStart, colorEnd, (Time.time - startTime) / time);
                yield return null;
            }

            graphic.color = colorEnd;

            yield return new WaitForSeconds(finishDelay);
            CallbackUtil.CallIfNotNull(OnFinish);
        }

        private static IEnumerator FadeInCoroutine(MonoBehaviour monoBehaviour, CanvasGroup canvasGroup, float time, float delay)
        {
            // Yielding on the nested coroutine makes this one finish only when the fade itself has
            // finished.
            yield return monoBehaviour.StartCoroutine(FadingCoroutine(canvasGroup, 0, 1, time, delay));
        }

        private static IEnumerator FadeOutCoroutine(MonoBehaviour monoBehaviour, CanvasGroup canvasGroup, float time, float delay)
        {
            yield return monoBehaviour.StartCoroutine(FadingCoroutine(canvasGroup, 1, 0, time, delay));
        }

        private static IEnumerator FadeOutAndDestroyCoroutine(MonoBehaviour monoBehaviour, CanvasGroup canvasGroup, float time, float delay)
        {
            // This waits for the full fade, including its delay, before touching the GameObject.
            yield return monoBehaviour.StartCoroutine(FadingCoroutine(canvasGroup, 1, 0, time, delay));
            if (monoBehaviour.gameObject != null)
            {
                // The GameObject is deactivated first because Destroy takes effect only at the end
                // of the frame, so it disappears right away. The object removed is the
                // MonoBehaviour's GameObject, not necessarily the CanvasGroup's.
                monoBehaviour.gameObject.SetActive(false);
                UnityEngine.Object.Destroy(monoBehaviour.gameObject);
            }
        }

        private static IEnumerator FadeOutAndDeactivateCoroutine(MonoBehaviour monoBehaviour, CanvasGroup canvasGroup, float time, float delay)
        {
            // Unlike FadeOutAndDestroy, the GameObject is kept so it can be reactivated later.
            yield return monoBehaviour.StartCoroutine(FadingCoroutine(canvasGroup, 1, 0, time, delay));
            if (monoBehaviour.gameObject != null)
            {
                monoBehaviour.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shared panel fade. The group is non-interactable while fading and becomes
        /// interactable at the end only if the final alpha is above 0.
        /// </summary>
        private static IEnumerator FadingCoroutine(CanvasGroup canvasGroup, int alphaFrom, int alphaTo, float time, float delay)
        {
            yield return new WaitForSeconds(delay);

            // Callers pass only 0 or 1, so the alpha snaps to fully hidden or fully shown before
            // fading.
            canvasGroup.alpha = alphaFrom;
            canvasGroup.interactable = false;
            float startTime = Time.time;
            while (Time.time < startTime + time)
            {
                canvasGroup.alpha = Mathf.Lerp(alphaFrom, alphaTo, (Time.time - startTime) / time);
                yield return null;
            }
            canvasGroup.alpha = alphaTo;
            // FadeIn passes 1 as the target and ends interactable; every fade-out passes 0 and
            // ends non-interactable. blocksRaycasts is never changed.
            canvasGroup.interactable = alphaTo > 0;
        }
        #endregion
    }
}
