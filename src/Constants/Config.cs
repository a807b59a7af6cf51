namespace Velterel.Constants
{
	/// <summary>
	/// App-wide settings. Alphabet is one of the two alphabet arrays (the same instance), chosen by
	/// LocalizationModel for the current language.
	/// </summary>
	public static class Config
	{
		public static readonly string[] UsualAlphabet =
		{
			"A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M",
			"N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z"
		};

		/// <summary>
		/// The usual alphabet with "Ñ" after "N"; the keys of every per-letter table.
		/// </summary>
		public static readonly string[] SpanishAlphabet =
		{
			"A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M",
			"N", "Ñ", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z"
		};

		public static string[] Alphabet = UsualAlphabet;

		/// <summary>
		/// Seconds of every screen and popup fade.
		/// </summary>
		public static float FadingDuration = 0.5f;

		public static float GameCoverDuration = 3f;
		public static float GameCoverDelay = 0.5f;
		public static float ConfirmLanguageDuration = 10f;
		public static float ConfirmLanguageDelay = 0.5f;
		public static float ChooseUserDuration = 10f;
		public static float ChooseUserDelay = 0.5f;

		/// <summary>
		/// A touch that moves further than this share of the screen width is a drag.
		/// </summary>
		public static float InterpretedAsDragFactor = 0.02f;

		public static float MainMenuStartAnimationTime = 2f;
		public static bool MainMenuIntroAnimationWasPlayed = false;

		public static float TutorialSkipTime = 5f;

		/// <summary>
		/// Tried in order by InternetConnection; the first that answers means the app is online.
		/// </summary>
		public static string[] InternetCheckLinks = { "https://www.example.com" };

		/// <summary>
		/// On a super offer day the bundle is priced as PremiumBundleSuperOffer.
		/// </summary>
		public static bool IsSuperOfferDay = false;

		/// <summary>
		/// Set from the notifications config (ShopPricesKey and FeaturedAppsAndroidKey).
		/// </summary>
		public static string[] PurchasesPrices = new string[0];
		public static string[] FeaturedApps = new string[0];
	}
}
