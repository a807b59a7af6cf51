/*
 * A cross-app offer popup that fades in showing an image cached on the device, and opens a store
 * page once a parental gate is passed. Show may replace the default target from extraData, loads
 * the cached image if the file exists and stores the finish callback. Closing and a passed gate
 * both run FinishCoroutine, which fades out and then reports null. A failed gate leaves the popup
 * open and asks the popup system for a full-screen raycast blocker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Velterel.Constants;
using Velterel.Service;
using Velterel.View.Components;
using Velterel.View.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Velterel.View.Popups
{
    public class CrossAppOfferView : FadingEventView, IPopup
    {
        [SerializeField]
        private Image _loadedImage;

        private Transform _gamePopupsRoot;

        private Action<object> _onFinish;

        /// <summary>
        /// Default target, kept when Show receives null extraData.
        /// </summary>
        private string urlToOpen = "https://play.google.com/store/apps/details?id=com.Velterel.KidsColoringWorld";

        #region IPopup

        void IPopup.Show(Transform gamePopupsRoot, Action<object> OnFinish, object extraData)
        {
            // extraData must be a string dictionary with a "link" key. A missing key throws
            // KeyNotFoundException, and any other type makes the as-cast yield null, so the lookup
            // throws.
            if (extraData != null)
            {
                var data = (extraData as Dictionary<string, string>);
                urlToOpen = data["link"];
            }
            LoadDownloadedImageIfExists();
            _gamePopupsRoot = gamePopupsRoot;
            _onFinish = OnFinish;
            FadeIn(Config.FadingDuration);
        }

        public void OnClosePopup()
        {
            AnalyticsService.Log("CrossMarketingOffersSelectedClose", string.Empty, string.Empty);
            StartCoroutine(FinishCoroutine());
        }

        public void OnDownloadButton()
        {
            // The gate is created as a child of this popup, and its own result callback destroys
            // it before doing anything else.
            var parentalGate = ViewUtil.Instantinate<ParentalGate>(UIPrefabPathes.Common.ParentalGate, transform, false);
            parentalGate.OnFinished = result =>
            {
                GameObject.Destroy(parentalGate.gameObject);
                if (result)
                {
                    AnalyticsService.Log("ParentalGatePassed", "CrossOfferingTarget", string.Empty);
                    AnalyticsService.Log("CrossMarketingOffersSelectedOK", string.Empty, string.Empty);
                    Application.OpenURL(urlToOpen);
                    StartCoroutine(FinishCoroutine());
                }
                else
                {
                    AnalyticsService.Log("ParentalGateFailed", "CrossOfferingTarget", string.Empty);
                    // On failure the popup stays open; only this branch adds the blocker.
                    PopupSystem.Instance.AddFullScreenRaycastBlocker();
                }
            };
        }

        #endregion

        #region Coroutines

        /// <summary>
        /// Fades out for Config.FadingDuration, then reports null because this popup has no result
        /// value.
        /// </summary>
        private IEnumerator FinishCoroutine()
        {
            FadeOut(Config.FadingDuration);
            yield return new WaitForSeconds(Config.FadingDuration);
            _onFinish(null);
        }

        #endregion

        #region Download&saving&loading

        private void LoadDownloadedImageIfExists()
        {
            // Fixed file name under the persistent data path. When the file is absent, the sprite
            // on _loadedImage is left unchanged.
            var pathToImage = Application.persistentDataPath + "/crossofferimage.png";

            if (File.Exists(pathToImage))
            {
                byte[] bytes = File.ReadAllBytes(pathToImage);

                // LoadImage resizes the texture to the decoded image. The sprite rect below is
                // fixed at 1176x620, so it covers the whole image only when the file has those
                // dimensions.
                var texture = new Texture2D(1176, 620, TextureFormat.RGBA32, false);

                texture.LoadImage(bytes);

                _loadedImage.sprite = Sprite.Create(texture, new Rect(0, 0, 1176, 620), new Vector2(0.5f, 0.5f));
            }
        }

        #endregion
    }
}
