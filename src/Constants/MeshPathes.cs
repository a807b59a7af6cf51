/*
 * Builds resource paths for meshes by joining directory strings, with nested classes grouping the
 * paths by screen or mini-game. Each value is a relative path with no file extension, computed
 * once when its class is first initialized.
 */
namespace Velterel.Constants
{
	public static class MeshPathes
	{
		/// <summary>
		/// Every other path here starts from this prefix. The strings are concatenated at type
		/// initialization, so assigning a new value later leaves the paths already built unchanged.
		/// </summary>
		public static string Directory = "Meshes/";

		/// <summary>
		/// Static initializers run in textual order, so a derived field must stay below the field
		/// it reads; otherwise it would see null and lose its prefix.
		/// </summary>
		public static string MiniGamesDirectory = Directory + "MiniGames/";

		public static string ComponentsDirectory = Directory + "Components/";

		public static class Common
		{
			public static string CommonDirectory = MeshPathes.Directory + "Common/";

			public static string ArcShine = CommonDirectory + "ArcShine";
			public static string ArcShadow = CommonDirectory + "ArcShadow";
		}

		public static class BonusPanel
		{
			public static string BonusPanelDirectory = MeshPathes.ComponentsDirectory + "BonusPanel/";

			public static string Shine = BonusPanelDirectory + "Shine";
		}

		public static class Robots
		{
			public static string RobotsDirectory = MiniGamesDirectory + "Robots/";

			public static string Plate = RobotsDirectory + "Plate";
			/// <summary>
			/// For example, Ball01 resolves to Meshes/MiniGames/Robots/ball01.
			/// </summary>
			public static string Ball01 = RobotsDirectory + "ball01";
			public static string Ball02 = RobotsDirectory + "ball02";
			public static string Ball03 = RobotsDirectory + "ball03";
			public static string Ball04 = RobotsDirectory + "ball04";
		}

		public static class Tracing
		{
			public static string TracingDirectory = MiniGamesDirectory + "Tracing/";

			public static string LongPencil = TracingDirectory + "LongPencil";
			public static string Loco = TracingDirectory + "Loco";
			public static string Carriage1 = TracingDirectory + "Carriage1";
			public static string Carriage2 = TracingDirectory + "Carriage2";
			public static string Carriage3 = TracingDirectory + "Carriage3";
			public static string Boat1 = TracingDirectory + "Boat1";
			public static string Boat2 = TracingDirectory + "Boat2";
		}

		public static class BonusName
		{
			public static string BonusNameDirectory = MiniGamesDirectory + "BonusName/";

			public static class ForBrushes
			{
				public static string ForBrushesDirectory = MeshPathes.BonusName.BonusNameDirectory +
					"ForBrushes/";

				public static string Drop = ForBrushesDirectory + "Drop";
				public static string Heart = ForBrushesDirectory + "Heart";
				public static string Lightning = ForBrushesDirectory + "Lightning";
				public static string Star = ForBrushesDirectory + "Star";
				public static string Circle = ForBrushesDirectory + "Circle";
			}
		}
	}
}
