/*
 * Builds UI prefab paths from the Prefabs/UI/ prefix, with two helpers that map a mini-game or a
 * popup type to a prefab path.
 */
namespace Velterel.Constants
{
	public static class UIPrefabPathes
	{
		public static string UIDirectory = "Prefabs/UI/";

		public static string PremenuDirectory = UIDirectory + "Premenu/";
		public static string GameCoverScreen = PremenuDirectory + "GameCoverScreen";
		public static string ConfirmLanguageScreen = PremenuDirectory + "ConfirmLanguageScreen";
		public static string ChooseUserScreen = PremenuDirectory + "ChooseUserScreen";

		public static string MainMenuUI = UIDirectory + "MainMenu/MainMenuUI";
		public static string CollectiblesUI = UIDirectory + "Collectibles/CollectiblesUI";
		public static string OptionsUI = UIDirectory + "Options/OptionsUI";
		public static string StatsLetterItem = UIDirectory + "Options/StatsLetterItem";
	
		public static class MiniGames
		{
			/// <summary>
			/// This literal repeats UIDirectory plus MiniGames/ rather than deriving from it, so
			/// changing UIDirectory does not move it.
			/// </summary>
			public static string Directory = "Prefabs/UI/MiniGames/";

			/// <summary>
			/// Returns the same base prefab path for every mini-game value.
			/// </summary>
			public static string GetFor(Model.MiniGame miniGame)
			{
				return Directory + "Base/BaseMiniGameUI";
			}
		}

		public static class Common
		{
			public static string CommonDirectory = UIPrefabPathes.UIDirectory + "Common/";

			public static string LoadingBackground = CommonDirectory + "LoadingBackground";
			public static string BetweenScreen = CommonDirectory + "BetweenScreen";
			public static string ParentalGate = CommonDirectory + "ParentalGate";
		}

		public static class Premenu
		{
			/// <summary>
			/// Holds the same value as the outer PremenuDirectory.
			/// </summary>
			public static string PremenuDirectory = UIPrefabPathes.UIDirectory + "Premenu/";

			public static string UserItem = PremenuDirectory + "UserItem";
			public static string AddUser = PremenuDirectory + "AddUser";
		}

		public static class Popups
		{
			public static string PopupsDirectory = UIPrefabPathes.UIDirectory + "Popups/";

			/// <summary>
			/// Uses the enum member's name as the prefab name, so PopupType.RateUs maps to
			/// Prefabs/UI/Popups/RateUs, and renaming a member changes the path it loads.
			/// </summary>
			public static string GetFor(View.PopupType type)
			{
				return PopupsDirectory + type.ToString();
			}
		}
	}
}
