// Stand-in for UnityEngine.Input, Touch, TouchPhase, KeyCode and Screen. Input reads
// UnityEngine.StandIn.InputState, empty unless a test fills it: no touch, mouse or key.
// The screen is a fixed 1920x1080 landscape one.
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Input
	{
		public static int touchCount
		{
			get { return InputState.Touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return InputState.Touches[index];
		}

		public static bool touchPressureSupported
		{
			get { return false; }
		}

		public static Vector3 mousePosition
		{
			get { return InputState.MousePosition; }
		}

		public static bool GetMouseButton(int button)
		{
			return InputState.MouseButtons.Contains(button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return InputState.MouseButtonsDown.Contains(button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return InputState.MouseButtonsUp.Contains(button);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return InputState.KeysDown.Contains(key);
		}
	}

	public struct Touch
	{
		public int fingerId { get; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public float pressure { get; }
		public float maximumPossiblePressure { get; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public static class Screen
	{
		public static int width
		{
			get { return 1920; }
		}

		public static int height
		{
			get { return 1080; }
		}

		public static float dpi
		{
			get { return 320f; }
		}
	}
}
