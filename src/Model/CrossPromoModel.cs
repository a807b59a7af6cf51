/*
 * Counts app launches, main-menu openings and options closings in PlayerPrefs, and decides from
 * these counts whether the "more" tab is shown. The static methods forward to Instance, which Init
 * sets, so Init must run before any of them. Init loads the stored counters and counts the current
 * launch.
 */
using UnityEngine;


namespace Velterel.Model
{
	public class CrossPromoModel : ICrossPromoModel
	{
		public const string AppLink = "https://itunes.apple.com/app/123-awesome-park-numbers/id1140088345";
		
		private const string AppLaunchesKey = "CrossPromo_AppLaunches";
		private const string OpenMainMenuKey = "CrossPromo_OpenMainMenu";
		private const string CloseOptionsKey = "CrossPromo_CloseOptions";
		private const string WasLinkKey = "CrossPromo_WasLink";
		
		private const int NeedAppLaunches = 3;
		private const int NeedOpenMainMenuTimes = 6;
		private const int NeedCloseOptionsTimes = 2;

		/// <summary>
		/// Stays null until Init runs, so every static method depends on Init having run first.
		/// </summary>
		private static CrossPromoModel Instance;
		
		private int _appLaunches;
		private int _openMainMenuTimes;
		private int _closeOptionsTimes;
		private int _wasLink;
		private bool _wasClosedCurrentSession;


		public CrossPromoModel()
		{
		}

		private bool IsUnlocked()
		{
			return false;
		}

		private bool IsExtenedLanguage()
		{
			return false;
		}

		public static void IncrementOpenMainMenuTimes()
		{
			Instance.IncrementOpenMainMenuTimesImpl();
		}

		public static void IncrementCloseOptionsTimes()
		{
			Instance.IncrementCloseOptionsTimesImpl();
		}

		public static void MarkAsWasLink()
		{
			Instance.MarkAsWasLinkImpl();
		}

		public static void MarkAsWasClosedCurrentSession()
		{
			Instance.MarkAsWasClosedCurrentSessionImpl();
		}

		public static bool IsMoreTabNeedShown()
		{
			return Instance.IsMoreTabNeedShownImpl();
		}
		
		void ICrossPromoModel.Init()
		{
			Instance = this;
			LoadValues();
			IncrementAppLaunches();
		}

		private void LoadValues()
		{
			_appLaunches = PlayerPrefs.GetInt(AppLaunchesKey, 0);
			_openMainMenuTimes = PlayerPrefs.GetInt(OpenMainMenuKey, 0);
			_closeOptionsTimes = PlayerPrefs.GetInt(CloseOptionsKey, 0);
			_wasLink = PlayerPrefs.GetInt(WasLinkKey, 0);
		}

		private void IncrementAppLaunches()
		{
			// Pre-increment stores the new value and saves it at once; on the first run 0 is
			// loaded and 1 is stored.
			PlayerPrefs.SetInt(AppLaunchesKey, ++_appLaunches);
			PlayerPrefs.Save();
		}

		private void IncrementOpenMainMenuTimesImpl()
		{
			PlayerPrefs.SetInt(OpenMainMenuKey, ++_openMainMenuTimes);
			PlayerPrefs.Save();
		}

		private void IncrementCloseOptionsTimesImpl()
		{
			PlayerPrefs.SetInt(CloseOptionsKey, ++_closeOptionsTimes);
			PlayerPrefs.Save();
		}

		private void MarkAsWasLinkImpl()
		{
			_wasLink = 1;
			PlayerPrefs.SetInt(WasLinkKey, 1);
			PlayerPrefs.Save();
		}

		private void MarkAsWasClosedCurrentSessionImpl()
		{
			// Not persisted, so it lasts for the current session only.
			_wasClosedCurrentSession = true;
		}
		
		/// <summary>
		/// A followed link or a close in this session hides the tab; otherwise reaching any one
		/// threshold shows it. For example, 3 launches are enough even with no menu openings.
		/// </summary>
		private bool IsMoreTabNeedShownImpl()
		{
			if (_wasLink > 0 || _wasClosedCurrentSession || IsUnlocked() || IsExtenedLanguage())
			{
				return false;
			}
			
			if (_appLaunches >= CrossPromoModel.NeedAppLaunches
			    ||_openMainMenuTimes >= CrossPromoModel.NeedOpenMainMenuTimes
			    || _closeOptionsTimes >= CrossPromoModel.NeedCloseOptionsTimes)
			{
				return true;
			}

			return false;
		}
	}
}
