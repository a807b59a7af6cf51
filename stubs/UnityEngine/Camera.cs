// Stand-in for UnityEngine.Camera: an orthographic camera. Screen <-> world conversions use the screen
// size, orthographicSize and the camera's transform; nothing is drawn. Camera.main is the first enabled
// camera on an active object tagged "MainCamera".
using UnityEngine.StandIn;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		private const float NearClipPlane = 0.3f;

		public float orthographicSize { get; } = 5f;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

		public int pixelWidth
		{
			get { return Screen.width; }
		}

		public int pixelHeight
		{
			get { return Screen.height; }
		}

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Scheduler.AllGameObjects())
				{
					if (!go.activeInHierarchy || !go.CompareTag("MainCamera"))
					{
						continue;
					}
					foreach (Camera camera in go.GetComponents<Camera>())
					{
						if (camera.enabled)
						{
							return camera;
						}
					}
				}
				return null;
			}
		}

		/// <summary>Screen pixels (x, y) and z = distance in front of the camera, to a world point.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return CameraPosition() + WorldMath.Rotation(transform) * ViewOffset(position, position.z);
		}

		/// <summary>The ray from the near plane through a screen point, along the camera's forward axis.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Quaternion rotation = WorldMath.Rotation(transform);
			Vector3 origin = CameraPosition() + rotation * ViewOffset(position, NearClipPlane);
			return new Ray(origin, rotation * Vector3.forward);
		}

		private Vector3 CameraPosition()
		{
			return WorldMath.PointToWorld(transform, Vector3.zero);
		}

		private Vector3 ViewOffset(Vector3 screen, float depth)
		{
			float unitsPerPixel = pixelHeight > 0 ? 2f * orthographicSize / pixelHeight : 0f;
			return new Vector3((screen.x - pixelWidth * 0.5f) * unitsPerPixel, (screen.y - pixelHeight * 0.5f) * unitsPerPixel, depth);
		}
	}
}
