/*
 * Shows a linked object only while its Toggle is on, and each time the toggle switches on it plays
 * a bump animation and a tab sound.
 */
using System;
using Velterel.Service;
using Velterel.View.Utils;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Velterel.View.Components
{
    [RequireComponent(typeof(Toggle))]
    public class ToggleSwitcher : MonoBehaviour
    {
        [SerializeField] private GameObject _gameObjectOn;

        private Toggle _toggle;

        private bool _lastIsOn;
        /// <summary>
        /// Set while a bump runs, so a quick off-and-on does not start a second, overlapping bump;
        /// DoBump's callback clears it.
        /// </summary>
        private bool _isBumpNow;

        private void Awake()
        {
            _toggle = gameObject.GetComponent<Toggle>();
            SetViewsActiveState();
            _lastIsOn = _toggle.isOn;
            _toggle.onValueChanged.AddListener(ValueChangedHandler);
        }

        private void ValueChangedHandler(bool isOn)
        {
            SetViewsActiveState();

            // Comparing with _lastIsOn filters out notifications that report an unchanged value.
            if (_toggle.isOn != _lastIsOn)
            {
                if (_toggle.isOn && !_isBumpNow)
                {
                    _isBumpNow = true;
                    TweensUtil.DoBump(transform, () => _isBumpNow = false);
                    SoundService.PlaySound("sfx_ui_tab_select_0" + Random.Range(1, 3));
                }
                
                _lastIsOn = _toggle.isOn;
            }
        }

        private void SetViewsActiveState()
        {
            _gameObjectOn.SetActive(_toggle.isOn);
        }
    }
}
