/*
 * UI view base whose fades run on the CanvasGroup of the same GameObject, which is fetched and
 * cached. Each fade call goes to FadingUtil only if that group exists and the object is active;
 * otherwise the call does nothing.
 */
using UnityEngine;
using Velterel.View.Utils;

namespace Velterel.View
{
    public abstract class FadingEventView : BaseViewUI, IFadingView, IFadingSubview
    {
        private CanvasGroup _canvasGroup;

        public bool IsInteractable
        {
            get { return CanvasGroup.interactable; }
        }

        private CanvasGroup CanvasGroup
        {
            get
            {
                // Cached after the first successful lookup. Until a group is found, it is looked
                // up again on every access.
                _canvasGroup = _canvasGroup ?? gameObject.GetComponent<CanvasGroup>();
                return _canvasGroup;
            }
        }

        public void FadeOutAndDestroy(float time, float delay = 0f)
        {
            // An inactive object is skipped, so it is neither faded nor destroyed.
            if (CanvasGroup != null && gameObject.activeSelf)
            {
                FadingUtil.FadeOutAndDestroy(CanvasGroup, this, time, delay);
            }
        }

        public void FadeIn(float time, float delay = 0f)
        {
            if (CanvasGroup != null && gameObject.activeSelf)
            {
                FadingUtil.FadeIn(CanvasGroup, this, time, delay);
            }
        }

        public void FadeOut(float time, float delay = 0f)
        {
            if (CanvasGroup != null && gameObject.activeSelf)
            {
                FadingUtil.FadeOut(CanvasGroup, this, time, delay);
            }
        }

        public void FadeOutAndDeactivate(float time, float delay = 0f)
        {
            if (CanvasGroup != null && gameObject.activeSelf)
            {                
                FadingUtil.FadeOutAndDeactivate(CanvasGroup, this, time, delay);
            }
        }
    }
}
