/*
 * Colors a number toggle's back, front and two shine images with the enabled palette while it is
 * on and with the disabled palette while it is off. Each time it turns on, it also bumps and plays
 * a tab sound.
 */
using System;
using Velterel.Service;
using Velterel.View.Utils;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Velterel.View.ParentalGateItems
{
	[RequireComponent(typeof(Toggle))]
	public class NumberToggle : MonoBehaviour
	{
		/// <summary>
		/// These colors are static, so every NumberToggle shares them and sees any change to them.
		/// </summary>
		public static Color DisabledBack = ColorUtil.FromHex("266C94");

		public static Color DisabledFront = ColorUtil.FromHex("3490C6");
		public static Color DisabledShine = ColorUtil.FromHex("d0f1f2");

		public static Color EnabledBack = ColorUtil.FromHex("e98a30");

		public static Color EnabledFront = ColorUtil.FromHex("fdb940");
		public static Color EnabledShine = ColorUtil.FromHex("fedc9f");

		[SerializeField] private Image _imageBack;

		[SerializeField] private Image _imageFront;

		[SerializeField] private Image _imageShineLeft;

		[SerializeField] private Image _imageShineRight;
		
		private Toggle _toggle;

		private bool _lastIsOn;
		/// <summary>
		/// Blocks a second bump until DoBump's completion callback clears it.
		/// </summary>
		private bool _isBumpNow;
		
		private void Awake()
		{
			_toggle = gameObject.GetComponent<Toggle>();
			_lastIsOn = _toggle.isOn;
			_toggle.onValueChanged.AddListener(ValueChangedHandler);

			UpdateView();
		}

		private void ValueChangedHandler(bool isOn)
		{
			// The colors refresh on every notification, but the bump and sound happen only on an
			// actual change to on.
			UpdateView();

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

		private void UpdateView()
		{
			_imageBack.color = _toggle.isOn ? EnabledBack : DisabledBack;
			_imageFront.color = _toggle.isOn ? EnabledFront : DisabledFront;
			_imageShineLeft.color = _toggle.isOn ? EnabledShine : DisabledShine;
			_imageShineRight.color = _toggle.isOn ? EnabledShine : DisabledShine;
		}
	}
}
