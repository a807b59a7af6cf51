// Stand-in for UnityEngine.UI.Image and RawImage: graphics that keep the picture they are given.
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}
}
