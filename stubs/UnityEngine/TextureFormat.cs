// Stand-in for UnityEngine.TextureFormat: pixel formats a Texture2D can be made with.
namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}
}
