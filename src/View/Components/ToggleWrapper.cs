/*
 * Makes a Toggle switchable by swiping and keeps its on and off views in step with its value.
 * Dragging right turns it on and dragging left turns it off. A press plays a tab sound, and each
 * real value change swaps the views and can bump the on view.
 */
using System;
using Velterel.Service;
using Velterel.View.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Velterel.View.Components
{
    [RequireComponent(typeof(Toggle))]
    public class ToggleWrapper : MonoBehaviour, IDragHandler, IPointerClickHandler, IPointerDownHandler
    {
        [SerializeField] private GameObject _onSubview;
        [SerializeField] private GameObject _onToggleView;
        [SerializeField] private GameObject _offToggleView;
        /// <summary>
        /// When set, the on view bumps each time the toggle turns on.
        /// </summary>
        [SerializeField] private bool _doBump;

        private Toggle _toggle;
        
        private bool _lastIsOn;
        /// <summary>
        /// Set when a drag changed the value during the current press; pointer down clears it.
        /// </summary>
        private bool _wasDragged;

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {            
            SoundService.PlaySound("sfx_ui_tab_select_0" + Random.Range(1, 3));
            _wasDragged = false;
        }

        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            // Only the first drag event in a given direction changes the value, because later ones
            // find it already set.
            if (eventData.delta.x > 0 && !_toggle.isOn && _toggle.IsInteractable())
            {
                _toggle.isOn = true;
                _wasDragged = true;
            }
            if (eventData.delta.x < 0 && _toggle.isOn && _toggle.IsInteractable())
            {
                _toggle.isOn = false;
                _wasDragged = true;
            }
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            // Flips the value once more for a click that follows a drag. If the Toggle's own click
            // handling also flips isOn on that click, the two flips cancel and the dragged value
            // stays.
            if (_wasDragged)
            {
                _toggle.isOn = !_toggle.isOn;
            }
        }

        private void Awake()
        {
            _toggle = gameObject.GetComponent<Toggle>();
            SetViewsActiveState();
            _lastIsOn = _toggle.isOn;
            _toggle.onValueChanged.AddListener(ValueChangedHandler);
        }

        private void ValueChangedHandler(bool isOn)
        {
            // Views are refreshed only on a real change; Awake sets them for the initial value.
            if (_toggle.isOn != _lastIsOn)
            {
                SetViewsActiveState();

                if (_doBump && _toggle.isOn)
                {
                    TweensUtil.DoBump(_onToggleView.transform);
                }
                
                _lastIsOn = _toggle.isOn;
            }
        }

        /// <summary>
        /// The on and off views are always opposite, and the optional subview follows the on view.
        /// </summary>
        private void SetViewsActiveState()
        {
            _onToggleView.SetActive(_toggle.isOn);
            _offToggleView.SetActive(!_toggle.isOn);

            if (_onSubview != null)
            {
                _onSubview.SetActive(_toggle.isOn);
            }
        }
    }
}
