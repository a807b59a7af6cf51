// Stand-in for UnityEngine.TextureFormat: pixel formats a Texture2D can be made with.
namespace UnityEngine
{
	public enum TextureFormat
	{
		RGBA32 = 4
	}
}
