using UnityEngine;
using Velterel.View.Utils;

namespace Velterel.View
{
    /// <summary>
    /// Subview whose fades act on its CanvasGroup, as FadingEventView's do. Every fade call does
    /// nothing if there is no CanvasGroup or the object is inactive.
    /// </summary>
    public abstract class FadingSubview : MonoBehaviour, IFadingSubview
    {
        private CanvasGroup _canvasGroup;

        private CanvasGroup CanvasGroup
        {
            get
            {
                _canvasGroup = _canvasGroup ?? gameObject.GetComponent<CanvasGroup>();
                return _canvasGroup;
            }
        }

        public void FadeIn(float time, float delay = 0f)
        {
            if (CanvasGroup != null && gameObject.activeSelf)
            {
                FadingUtil.FadeIn(CanvasGroup, this, time, delay);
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
