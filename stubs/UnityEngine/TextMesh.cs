// Stand-in for UnityEngine.TextMesh: 3D text; the text and colour are kept.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}
}
