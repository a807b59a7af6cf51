// Stand-in for UnityEngine.LayerMask: the engine's built-in layer names and their numbers.
namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] BuiltInLayers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public int value;

		/// <summary>The number of a built-in layer, or -1 for a name no layer has.</summary>
		public static int NameToLayer(string layerName)
		{
			int index = System.Array.IndexOf(BuiltInLayers, layerName);
			return string.IsNullOrEmpty(layerName) ? -1 : index;
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < BuiltInLayers.Length ? BuiltInLayers[layer] : "";
		}
	}
}
