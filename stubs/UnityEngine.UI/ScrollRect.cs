// Stand-in for UnityEngine.UI.ScrollRect: keeps its content, viewport, scroll position and velocity
// (no dragging or inertia is simulated).
namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content { get; }

		public RectTransform viewport { get; }

		/// <summary>0 = content scrolled to its left edge, 1 = to its right edge.</summary>
		public float horizontalNormalizedPosition { get; set; }

		public Vector2 velocity { get; set; }
	}
}
