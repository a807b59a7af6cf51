// Stand-in for UnityEngine.UI.Selectable, Button, Toggle and InputField: controls keeping their state.
// Button.onClick and Toggle.onValueChanged really hold and call their listeners.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;

		/// <summary>False when the control itself or a CanvasGroup on it or above it is not interactable.</summary>
		public virtual bool IsInteractable()
		{
			if (!interactable)
			{
				return false;
			}
			foreach (var group in GetComponentsInParent<CanvasGroup>())
			{
				if (!group.interactable)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>Gives the control the keyboard focus; the stand-in has no focus to move.</summary>
		public virtual void Select()
		{
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();

		private bool _isOn;

		/// <summary>Setting a different value calls onValueChanged with it; setting the same value calls nothing.</summary>
		public bool isOn
		{
			get { return _isOn; }
			set
			{
				if (_isOn == value)
				{
					return;
				}
				_isOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable
	{
		private string _text = "";

		public string text
		{
			get { return _text; }
			set { _text = value ?? ""; }
		}

		/// <summary>Opens the on-screen keyboard on a device; there is none in the stand-in.</summary>
		public void ActivateInputField()
		{
		}
	}
}
