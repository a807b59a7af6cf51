/*
 * Shows a fading warning that, on OK, fades out, waits the same fading duration, and then calls
 * the finish callback with null. The callback starts as a no-op until Show replaces it with the
 * one passed in.
 */
namespace Velterel.View.Popups
{
    using System;
    using System.Collections;
    using UnityEngine;
    using DG.Tweening;
    using Velterel.Constants;
    using Velterel.Model;

    public class WarningPopup: FadingEventView, IPopup
    {
        Action<object> _onFinish = (result) => {};

        public void OnOkClick()
        {
            Finish();
        }

	    void IPopup.Show(Transform gamePopupsRoot, Action<object> OnFinish, object extraData)
        {
            _onFinish = OnFinish;
            FadeIn(Config.FadingDuration, 0);
	    }


        void Finish()
        {
            StartCoroutine(FinishCoroutine());
        }

        IEnumerator FinishCoroutine()
        {
            FadeOut(Config.FadingDuration, 0);
            // Waiting for the full fade means the caller is notified only after the popup has
            // become invisible.
            yield return new WaitForSeconds(Config.FadingDuration);
            _onFinish(null);
        }
	}
}
