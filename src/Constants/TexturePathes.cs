/*
 * Builds texture resource paths by concatenating directory prefixes in the same way as the mesh
 * paths, with values fixed once the class initializes.
 */
namespace Velterel.Constants
{
	public static class TexturePathes
	{
		public static string Directory = "Textures/";

		public static string MainMenuDirectory = Directory + "MainMenu/";

		public static string MiniGamesDirectory = Directory + "MiniGames/";
		public static string ClayDirectory = MiniGamesDirectory + "Clay/";
		public static string PuzzleDirectory = MiniGamesDirectory + "Puzzle/";

		public static class Common
		{
			public static string CommonDirectory = TexturePathes.Directory + "Common/";

			public static string Hand = CommonDirectory + "Hand";
			public static string Gift = CommonDirectory + "gift";
		}

		public static class TubTime
		{
			public static string TubTimeDirectory = TexturePathes.MiniGamesDirectory + "TubTime/";

			/// <summary>
			/// Resolves to Textures/MiniGames/TubTime/tub_part_02, so the file name, not the field
			/// name, decides which texture is used.
			/// </summary>
			public static string Bubble = TubTimeDirectory + "tub_part_02";
		}
	}
}
