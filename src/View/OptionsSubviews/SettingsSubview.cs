/*
 * Shows three option flags on toggles and keeps each flag in step with its toggle, then passes the
 * four button clicks on to actions. Each action does nothing until a handler is assigned.
 * StartWith must run before the toggles are used, because the listeners write through the options
 * it stores.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Velterel.Model;

namespace Velterel.View.OptionsSubviews
{
    /// <summary>
    /// Music, sound and purchases switches, which edit the options in place (saved when options
    /// close), and the language and users actions.
    /// </summary>
    public class SettingsSubview : MonoBehaviour
    {
        [SerializeField] private Toggle _toggleMusic;
        [SerializeField] private Toggle _toggleSound;
        [SerializeField] private Toggle _togglePurchases;

        public Action OnLanguageClicked = () => {};
        public Action OnManageUsersClicked = () => {};
        public Action OnSelectUserClicked = () => {};
        public Action OnAddUserClicked = () => {};

        /// <summary>
        /// Set by StartWith. The toggle listeners write into this object, so a flag changes as soon
        /// as its toggle does.
        /// </summary>
        private Options _options;

        public void StartWith(Options options)
        {
            _options = options;
            _toggleMusic.isOn = options.MusicEnabled;
            _toggleSound.isOn = options.SoundEnabled;
            // The toggles are set before any listener is added, so loading the saved values does
            // not write them back into the options.
            _togglePurchases.isOn = options.PurchasesEnabled;
            _toggleMusic.onValueChanged.AddListener(isOn => _options.MusicEnabled = isOn);
            _toggleSound.onValueChanged.AddListener(isOn => _options.SoundEnabled = isOn);
            _togglePurchases.onValueChanged.AddListener(isOn => _options.PurchasesEnabled = isOn);
        }

        public void OnLanguageClick()
        {
            OnLanguageClicked();
        }

        public void OnManageUsersClick()
        {
            OnManageUsersClicked();
        }

        public void OnSelectUserClick()
        {
            OnSelectUserClicked();
        }

        public void OnAddUserClick()
        {
            OnAddUserClicked();
        }
    }
}
