using UnityEngine;

namespace Velterel.View.Utils
{
	public static class RectUtil
	{
		/// <summary>
		/// The uniform scale at which size covers target completely (the larger of the two axis
		/// ratios), e.g. size (2, 1) and target (4, 4) give 4.
		/// </summary>
		public static float ScaleToFillValue(Vector2 size, Vector2 target)
		{
			return Mathf.Max(target.x / size.x, target.y / size.y);
		}
	}
}
