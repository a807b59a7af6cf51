// Stand-in for UnityEngine.UIVertex: one vertex of UI geometry.
namespace UnityEngine
{
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
		public Vector2 uv0;

		/// <summary>A vertex at the origin, white, with zero uv.</summary>
		public static UIVertex simpleVert = new UIVertex
		{
			position = Vector3.zero,
			color = new Color32(255, 255, 255, 255),
			uv0 = Vector2.zero
		};
	}
}
