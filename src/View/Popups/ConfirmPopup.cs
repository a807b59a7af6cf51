/*
 * A yes/no prompt. Show takes an InputInfo as extraData, fades the popup in and fills in the
 * message and the confirm-button label. Either button fades the popup out over
 * Config.FadingDuration, and only then passes true (confirm) or false (cancel) to the finish
 * callback.
 */
using Velterel.Constants;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Velterel.View.Popups
{
    public class ConfirmPopup : FadingEventView, IPopup
    {
        /// <summary>
        /// Payload the caller passes as extraData to Show. Any other type makes the cast there
        /// throw InvalidCastException, and null makes the label assignments throw
        /// NullReferenceException.
        /// </summary>
        public class InputInfo
        {
            public InputInfo(string message, string doButtonText)
            {
                Message = message;
                DoButtonText = doButtonText;
            }

            public string Message { get; private set; }

            public string DoButtonText { get; private set; }
        }

        #region Fields

        [SerializeField]
        private Text _textMessage;

        [SerializeField]
        private Text _textDo;

        /// <summary>
        /// Starts as a no-op, so a button pressed before Show still reaches a callback rather than
        /// null.
        /// </summary>
        private Action<object> _onFinish = result => { };

        #endregion

        #region UI

        public void OnDoClick()
        {
            Finish(true);
        }

        public void OnCancelClick()
        {
            Finish(false);
        }

        #endregion

        #region IPopup

        void IPopup.Show(Transform gamePopupsRoot, Action<object> OnFinish, object extraData)
        {
            _onFinish = OnFinish;

            FadeIn(Config.FadingDuration);

            var info = (InputInfo)extraData;
            _textDo.text = info.DoButtonText;
            _textMessage.text = info.Message;
        }

        #endregion

        #region Private functions

        private void Finish(bool result)
        {
            StartCoroutine(FinishCoroutine(result));
        }

        #endregion


        #region Coroutines

        /// <summary>
        /// Waits for the same duration the fade uses, so the callback fires only after the fade-out
        /// has had time to finish.
        /// </summary>
        private IEnumerator FinishCoroutine(bool result)
        {
            FadeOut(Config.FadingDuration);
            yield return new WaitForSeconds(Config.FadingDuration);
            _onFinish(result);
        }

        #endregion
    }
}
