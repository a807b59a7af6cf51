/*
 * Defines the view size in world units. Height is fixed at 10.8, width follows the screen's aspect
 * ratio, and RealToReference compares that width with the 16:9 reference width of 19.2.
 */
using UnityEngine;

namespace Velterel.Constants
{
	public static class ViewValues
	{
		public static float ViewHeight = 10.8f;
		public static float ViewHeightHalf = ViewHeight / 2.0f;

		public static float ReferenceViewWidth = ViewHeight * 1920.0f / 1080.0f;

		public static float ViewWidth
		{
			get
			{
				return Screen.width * ViewHeight / Screen.height;
			}
		}

		public static float ViewWidthHalf
		{
			get
			{
				return ViewWidth / 2.0f;
			}
		}

		public static float RealToReference
		{
			get
			{
				// For a 1024x768 screen, ViewWidth is 14.4 and this returns 0.75.
				return ViewWidth / ReferenceViewWidth;
			}
		}

		public static float PixelsToUnits = 0.01f;

		public static float CameraPixelsToUnits
		{
			get
			{
				return 2.0f * Camera.main.orthographicSize / Camera.main.pixelHeight;
			}
		}
	}
}
