using System;
using System.Collections.Generic;
using UnityEngine;
using Velterel.Constants;
using Velterel.View.Utils;

namespace Velterel.View
{
    /// <summary>
    /// Opens popups from their prefabs (UIPrefabPathes.Popups) under its own object, keeps the
    /// full-screen raycast blocker up while any is open, and destroys each popup when it
    /// finishes, before the caller's callback gets the popup's result.
    /// </summary>
    public class PopupSystem : MonoBehaviour
    {
        private static PopupSystem _instance;

        private readonly List<GameObject> _popups = new List<GameObject>();
        private bool _isRaycastBlocked;

        /// <summary>
        /// Created on first use.
        /// </summary>
        public static PopupSystem Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("PopupSystem").AddComponent<PopupSystem>();
                }
                return _instance;
            }
        }

        public void Show(PopupType type, object extra = null, Action<object> onFinish = null)
        {
            var popup = ViewUtil.Instantinate<IPopup>(UIPrefabPathes.Popups.GetFor(type), transform, false);
            var popupObject = ((Component)popup).gameObject;
            _popups.Add(popupObject);
            AddFullScreenRaycastBlocker();

            popup.Show(transform, result =>
            {
                _popups.Remove(popupObject);
                Destroy(popupObject);
                if (!IsAnyPopupNow())
                {
                    RemoveFullScreenRaycastBlocker();
                }
                if (onFinish != null)
                {
                    onFinish(result);
                }
            }, extra);
        }

        /// <summary>
        /// A popup that destroyed itself without finishing no longer counts.
        /// </summary>
        public bool IsAnyPopupNow()
        {
            _popups.RemoveAll(popup => popup == null);
            return _popups.Count > 0;
        }

        public bool IsRaycastBlocked()
        {
            return _isRaycastBlocked || IsAnyPopupNow();
        }

        public void AddFullScreenRaycastBlocker()
        {
            _isRaycastBlocked = true;
        }

        public void RemoveFullScreenRaycastBlocker()
        {
            _isRaycastBlocked = false;
        }
    }
}
