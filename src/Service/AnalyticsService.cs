/*
 * Sends app usage events to Google Analytics and Flurry from one static entry point. Init must run
 * once before any logging: it spawns the analytics prefab, starts both sessions and hooks a focus
 * detector whose focus-loss callback drives the summary reports. Each Log call goes through the
 * most recently constructed instance to LogEvent, which builds one Google Analytics hit and one
 * Flurry event from the same name and up to two string parameters, then dispatches queued hits. On
 * focus loss the service derives the most and least played letters and game types from per-letter
 * play counts in UsersModel, then logs those along with each letter's count.
 */
using System;
using UnityEngine;
using strange.extensions.context.api;
using Velterel.Constants;
using strange.extensions.context.impl;
using Velterel.Tools;
using Velterel.Controller;
using System.Collections.Generic;
using Velterel.Model;
using Analytics;

namespace Velterel.Service
{
	public class AnalyticsService : IAnalyticsService
	{ 
		//===============================================================================
		//All analytics events. DO NOT delete or rename these values!

		public const string CrossPromoOpened 					= "CrossPromoOpened";
		public const string CrossPromoClosed 					= "CrossPromoClosed";
		public const string CrossPromoAppTap 					= "CrossPromoAppTap";

		public const string CrossPromoParentalGateFail 			= "CrossPromoParentalGateFail";
		public const string CrossPromoParentalGateSuccess 		= "CrossPromoParentalGateSuccess";

		public const string OpenedTutorialState = "OpenedTutorialState";
		public const string TutorialSkiped = "TutorialSkiped";
		public const string TutorialFinished = "TutorialFinished";

		public const string OptionsMenuOpened = "OptionsMenuOpened";
		public const string SettingsTabOpened = "SettingsTabOpened";
		public const string ManagePlayersScreenOpened = "ManagePlayersScreenOpened";
		public const string StatsTabOpened = "StatsTabOpened";
		public const string MoreTabOpened = "MoreTabOpened";

		public const string WantMoreFunSelected = "WantMoreFunSelected";
		public const string StoreFromOptionsSelected = "StoreFromOptionsSelected";
		public const string FanPageSelected = "FanPageSelected";
		public const string FeaturedAppSelected = "FeaturedAppSelected";

		public const string AboutUsMenuOpened = "AboutUsMenuOpened";
		public const string AboutUsMenuEmailUsSelected = "AboutUsMenuEmailUsSelected";
		public const string AboutUsMenuFollowUsSelected = "AboutUsMenuFollowUsSelected";

		public const string ParentalGatePassed = "ParentalGatePassed";
		public const string ParentalGateFailed = "ParentalGateFailed";

		public const string MainMenuOpened = "MainMenuOpened";
		public const string CollectiblesMenuOpened = "CollectiblesMenuOpened";
		public const string StorePopupOpenedFromMainMenu = "StorePopupOpenedFromMainMenu";

		public const string PurchaseOK = "PurchaseOK";
		public const string PurchaseFailed = "PurchaseFailed";

		public const string CrossMarketingOffersSelectedOK = "CrossMarketingOffersSelectedOK";
		public const string CrossMarketingOffersSelectedClose = "CrossMarketingOffersSelectedClose";

		public const string SuperOfferSelectedOK = "SuperOfferSelectedOK";
		public const string SuperOfferSelectedClose = "SuperOfferSelectedClose";

		public const string UpgradeOfferSelectedOK = "UpgradeOfferSelectedOK";
		public const string UpgradeOfferSelectedClose = "UpgradeOfferSelectedClose";

		public const string MainMenuPurchasePopupSelectedOK = "MainMenuPurchasePopupSelectedOK";
		public const string MainMenuPurchasePopupSelectedClose = "MainMenuPurchasePopupSelectedClose";

		public const string RateUsPopupSelectedOK = "RateUsPopupSelectedOK";
		public const string RateUsPopupSelectedClose = "RateUsPopupSelectedClose";

		public const string FeedbackFormSelectedOK = "FeedbackFormSelectedOK";
		public const string FeedbackFormSelectedClose = "FeedbackFormSelectedClose";

		public const string AboutUsContactFormOK = "AboutUsContactFormOK";
		public const string AboutUsContactFormClose = "AboutUsContactFormClose";

		public const string MostVisitedLetterMainMenu = "MostVisitedLetterMainMenu";
		public const string LessVisitedLetterMainMenu = "LessVisitedLetterMainMenu";

		public const string MostVisitedGame = "MostVisitedGame";
		public const string LessVisitedGame = "LessVisitedGame";
		
		public const string AverageMiniGameTime = "AverageMiniGameTime";
		public const string AverageMainMenuTime = "AverageMainMenuTime";
		
		public const string MusicTurnedOff = "MusicTurnedOff";
		public const string SFXTurnedOff = "SFXTurnedOff";
		public const string PurchasesTurnedOff = "PurchasesTurnedOff";
		
		public const string LanguageScreenNoAction = "LanguageScreenNoAction";
		public const string LanguageScreenConfirm = "LanguageScreenConfirm";
		public const string LanguageScreenChange = "LanguageScreenChange";

		public const string CreateKidScreenNoAction = "CreateKidScreenNoAction";
		public const string CreateKidScreenSkip = "CreateKidScreenSkip";
		public const string CreateKidScreenAdd = "CreateKidScreenAdd";
		
		public const string MiniGameOpened = "MiniGameOpened";
		public const string TracingOpened = "TracingOpened";
		public const string MiniGamePassed = "MiniGamePassed";
		public const string MiniGameCanceled = "MiniGameCanceled";
		public const string TracingPassed = "TracingPassed";
		public const string TracingCanceled = "TracingCanceled";
		
		public const string BonusGameStarted = "BonusGameStarted";
		public const string GamePlayedTimes = "GamePlayedTimes";
		public const string AppClosedFrom = "AppClosedFrom";

		/// <summary>
		/// Resources.Load path, so the prefab must sit under a Resources folder and carry a
		/// GoogleAnalyticsV3 component, or Init throws.
		/// </summary>
		private const string analyticsPrefabName = "Prefabs/services/GAv3";
		
		private GoogleAnalyticsV3 analyticsController;
		/// <summary>
		/// Set by the constructor and read by the static Log, so with several instances only the
		/// last one built receives events, and calling Log before any construction throws
		/// NullReferenceException.
		/// </summary>
		private static AnalyticsService Instance;
		//===============================================================================
		public AnalyticsService()
		{
			Instance = this;
		}

		public void Init()
		{
			// The analytics controller lives on a scene object cloned from the prefab, and
			// analyticsController stays null until this runs, so logging before Init throws.
			GameObject go = (GameObject) GameObject.Instantiate( Resources.Load <GameObject>(analyticsPrefabName) );
			analyticsController = go.GetComponent<GoogleAnalyticsV3>();
			analyticsController.StartSession();

			InitFlurry ();
			InitAppsFlyer ();

			// The detector sits on the same cloned object, so summary reports stop if that object
			// is destroyed.
			ApplicationFocusDetector appMonitorScript = go.AddComponent<ApplicationFocusDetector>();
			appMonitorScript.OnApplicationPause = OnApplicationPause;
		}

		void InitAppsFlyer ()
		{
		}

		void InitFlurry ()
		{
			FlurryAndroid.SetLogEnabled(true);
			Flurry.Instance.StartSession("YOUR_FLURRY_API_KEY_1", "YOUR_FLURRY_API_KEY_2");
		}

		/// <summary>
		/// The event name becomes the hit's category, and the parameters become its action and
		/// Flurry's first_param and second_param entries. The second parameter is ignored unless
		/// the first is non-empty. Example: Log(GamePlayedTimes, "B", "3") sends action "B___3" and
		/// Flurry parameters first_param=B, second_param=3, while Log(MainMenuOpened) sets no
		/// action and sends an empty Flurry dictionary.
		/// </summary>
		private void LogEvent(string eventType, string optionalParam = "", string optionalParam2 = "")
		{
			EventHitBuilder eventHit = new EventHitBuilder();
			eventHit.SetEventCategory(eventType);

			Dictionary<string, string> parameters = new Dictionary<string, string> ();

			if (optionalParam != string.Empty)
			{
				parameters.Add("first_param", optionalParam);

				if (optionalParam2 != string.Empty)
				{
					parameters.Add("second_param", optionalParam2);
					optionalParam += "___" + optionalParam2;
				}

				eventHit.SetEventAction(optionalParam);
			}
			
			analyticsController.LogEvent(eventHit);

			Flurry.Instance.LogEvent(eventType, parameters);
			// Dispatches the queued hits, this one included, right after each event.
			analyticsController.DispatchHits();
		}

		private void OnApplicationPause()
		{
			// Scan sentinels: any count of 0 or more beats -1, but a letter count of 1000000 or
			// above can never become the minimum.
			int maxValue = -1;
			int minValue = 1000000;

			string maxIndex = "A";
			string minIndex = "A";

			// Strict comparisons keep the earlier letter on ties. With counts A=2, B=5, C=2, the
			// result is max B and min A. An empty alphabet leaves both at "A".
			for (int i = 0; i < Config.Alphabet.Length; i++)
			{
				int value = UsersModel.GetUserPlayedTimes(Config.Alphabet[i]);

				if (value > maxValue)
				{
					maxValue = value;
					maxIndex = Config.Alphabet[i];
				}

				if (value < minValue)
				{
					minValue = value;
					minIndex = Config.Alphabet[i];
				}
			}

			Log(AnalyticsService.MostVisitedLetterMainMenu, maxIndex);
			Log(AnalyticsService.LessVisitedLetterMainMenu, minIndex);

			Dictionary<string, int> gamesHash = new Dictionary<string, int>();

			// Sums play counts per game type, since several letters can map to one game. If A and
			// C map to the same game with counts 2 and 2, that game's total is 4.
			for (int i = 0; i < Config.Alphabet.Length; i++)
			{
				string gameType = ActivitiesSet.GetGameFor(Config.Alphabet[i]).ToString();

				if (gamesHash.ContainsKey(gameType))
				{
					gamesHash[gameType] = gamesHash[gameType] + UsersModel.GetUserPlayedTimes(Config.Alphabet[i]);
				}
				else
				{
					gamesHash.Add(gameType, UsersModel.GetUserPlayedTimes(Config.Alphabet[i]));
				}
			}

			maxValue = -1;
			minValue = 1000000;

			// These defaults remain only when the alphabet is empty; otherwise the scan overwrites
			// both, and ties are settled by the dictionary's enumeration order.
			string maxGame = "TubTime";
			string minGame = "Clay";

			foreach (KeyValuePair<string, int> element in gamesHash)
			{
				int value = element.Value;
				
				if (value > maxValue)
				{
					maxValue = value;
					maxGame = element.Key;
				}
				
				if (value < minValue)
				{
					minValue = value;
					minGame = element.Key;
				}
			}
			
			Log(AnalyticsService.MostVisitedGame, maxGame);
			Log(AnalyticsService.LessVisitedGame, minGame);
			
			float timeValue = UnityEngine.Random.Range(30f, 500f);
			Log(AnalyticsService.AverageMiniGameTime, timeValue.ToString());
			timeValue = UnityEngine.Random.Range(100f, 300f);
			Log(AnalyticsService.AverageMainMenuTime, timeValue.ToString());

			// Sends one GamePlayedTimes event per letter, with the letter and its count, so each
			// focus loss sends as many of these as the alphabet has letters.
			for (int i = 0; i < Config.Alphabet.Length; i++)
			{
				int value = UsersModel.GetUserPlayedTimes(Config.Alphabet[i]);
				
				Log(AnalyticsService.GamePlayedTimes, Config.Alphabet[i], value.ToString());
			}
		}

		/// <summary>
		/// Static so callers need no reference to the service. It forwards to Instance, so both
		/// construction and Init must already have happened.
		/// </summary>
		public static void Log(string eventType, string optionalParam = "", string optionalParam2 = "")
		{
			Instance.LogEvent(eventType, optionalParam, optionalParam2);
		}
	}
}

public class ApplicationFocusDetector : MonoBehaviour
{
	/// <summary>
	/// Starts as a no-op so a detector with no callback assigned does nothing on focus loss instead
	/// of throwing.
	/// </summary>
	public Action OnApplicationPause = () => { return; };
	
	private void OnApplicationFocus(bool focusStatus)
	{
		// Unity calls this with false whenever the app loses focus, so the reports run on every
		// focus loss, not once per session.
		if (!focusStatus)
		{
			OnApplicationPause();
		}
	}
}
