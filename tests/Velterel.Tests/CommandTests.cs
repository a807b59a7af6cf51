/*
 * Runs the app's commands through its real context and checks what they leave behind. Each test
 * seeds PlayerPrefs and saved users, then calls Boot, which builds the scene objects, runs frames
 * so the context starts, and takes the context dispatcher from a recorder view. Send then
 * dispatches events as views would, and the tests assert on the recorded screen events,
 * PlayerPrefs, models, the engine log and the data folder. The constructor calls CoreRig.Fresh
 * before each test, and tests that boot twice call CoreRig.Fresh or Engine.Reset in between. Boot
 * must come before Send, since Send uses the dispatcher that Boot sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using StandIn.Billing;
using Velterel;
using Velterel.Constants;
using Velterel.Controller;
using Velterel.CrossPromo;
using Velterel.Model;
using Velterel.Service;
using Velterel.Tools;
using Velterel.View;
using Xunit;

/// <summary>
/// The commands run through the app's own context, started as the host starts it. Screens have no
/// prefabs here, so MainView's load of one throws, as Unity's would; the events before it are
/// recorded.
/// </summary>
public class CommandTests : IDisposable
{
	/// <summary>
	/// A view that starts before the context, so the context injects it before START and it hears
	/// every screen event from the first.
	/// </summary>
	private class ScreensRecorder : EventView
	{
		/// <summary>
		/// Screens and Payloads grow together, so a payload sits at the same index as its screen
		/// event; a payload is null for an event sent without data.
		/// </summary>
		public readonly List<object> Screens = new List<object>();
		public readonly List<object> Payloads = new List<object>();

		/// <summary>
		/// Injection calls this setter, and the setter subscribes to the dispatcher. That is why
		/// the recorder must exist before the context injects it.
		/// </summary>
		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher ContextDispatcher
		{
			get { return _contextDispatcher; }
			set
			{
				_contextDispatcher = value;
				// Subscribes to every value of ScreensEvent, so a screen event added to the enum
				// is recorded with no change here.
				foreach (ScreensEvent screen in Enum.GetValues(typeof(ScreensEvent)))
				{
					value.AddListener(screen, e => { Screens.Add(e.type); Payloads.Add(e.data); });
				}
			}
		}

		private IEventDispatcher _contextDispatcher;
	}

	/// <summary>
	/// Screens, payloads and dispatcher are null until Boot runs and are replaced on each Boot, so
	/// a test that boots twice only asserts on the second boot's lists after that point.
	/// </summary>
	private List<object> _screens;
	private List<object> _payloads;
	private IEventDispatcher _dispatcher;

	public CommandTests()
	{
		// Runs before every test; xUnit makes a new instance per test.
		CoreRig.Fresh();
	}

	public void Dispose()
	{
		// Engine.WebFolder is static, so clearing it keeps later tests offline: WWW ends with an
		// error when no folder is set.
		Engine.WebFolder = null;
	}

	/// <summary>Builds the scene objects as the host does and runs the first frame: the context starts.</summary>
	private void Boot(int savedLanguage, int appEnteredTimes, params User[] users)
	{
		// Users and both counters are written before any object exists, so the context reads them
		// when it starts.
		CoreRig.SaveUsers(users);
		PlayerPrefs.SetInt("language", savedLanguage);
		PlayerPrefs.SetInt("app_entered_times", appEnteredTimes);

		// The recorder is created first so it is in the scene before the context starts.
		var recorder = new GameObject("Recorder").AddComponent<ScreensRecorder>();
		_screens = recorder.Screens;
		_payloads = recorder.Payloads;

		// The promo object stays inactive while its private fields are wired, and is activated
		// only once they are set.
		var promo = new GameObject("CrossPromoManager");
		promo.SetActive(false);
		promo.AddComponent<CanvasGroup>();
		var manager = promo.AddComponent<CrossPromoManager>();
		Wire(manager, "m_CloseBtn", Child(promo, "CloseBtn").AddComponent<Button>());
		Wire(manager, "m_DownloadBtn", Child(promo, "DownloadBtn").AddComponent<Button>());
		Wire(manager, "m_Background", Child(promo, "Background"));
		Wire(manager, "m_DebugText", Child(promo, "DebugText").AddComponent<Text>());
		Child(promo, "Image").AddComponent<RawImage>();
		promo.SetActive(true);

		var app = new GameObject("AppContextView");
		app.SetActive(false);
		// AppContextView is wired the same way: its _transformRoot points at a child named Root
		// before activation.
		Wire(app.AddComponent<AppContextView>(), "_transformRoot", Child(app, "Root").transform);
		app.SetActive(true);

		// Two frames are run. The dispatcher is read from the recorder only after them, once the
		// context has injected it.
		Engine.Step();
		Engine.Step();
		_dispatcher = recorder.ContextDispatcher;
	}

	private static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		// Passing false keeps the child's local position, rotation and scale as they are rather
		// than preserving its world values.
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	private static void Wire(object target, string field, object value)
	{
		// GetField returns null for a name with no matching private instance field, and SetValue
		// then throws, so a renamed field makes Boot fail.
		target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}

	private static User SavedUser(int index)
	{
		// The saved "usersData" value is a JSON list of strings, and each string rebuilds one
		// User. An index past the list's end throws.
		var list = (List<object>)Com.Norbenia.Utils.Json.Deserialize(new StringReader(PlayerPrefs.GetString("usersData")));
		return new User((string)list[index]);
	}

	/// <summary>Runs frames until a line is logged: the Remote Config fetch's continuation, on a worker
	/// thread, hands its result to the promo's Update.</summary>
	private static bool LoggedSoon(string line)
	{
		// Each poll runs a frame. The log is locked because the fetch continuation may write to it
		// from another thread. Gives up and returns false after 5000 ms.
		return SpinWait.SpinUntil(() => { Engine.Step(); lock (Engine.Log) return Engine.Log.Contains(line); }, 5000);
	}

	/// <summary>Dispatches as a view would; the missing screen or popup prefab ends the chain.</summary>
	private void Send(object evt, object data = null)
	{
		// Only ArgumentException is swallowed, so any other exception thrown by a command still
		// fails the test.
		try
		{
			_dispatcher.Dispatch(evt, data);
		}
		catch (ArgumentException)
		{
		}
	}

	// J01
	[Fact]
	public void StartLoadsOptionsUsersAndPurchasesThenOpensTheGameCover()
	{
		// A GamesPack purchase is saved and music turned off before boot, so start-up has to load
		// both.
		IPurchasesModel purchases = new PurchasesModel();
		purchases.Load();
		purchases.AddPurchase(Purchase.Type.GamesPack);
		purchases.Save();
		PlayerPrefs.SetInt("music", 0);

		// German is saved, the app has been entered 4 times, and there is one saved user.
		Boot((int)LocalizationLanguage.German, 4, new User("Ann", 5, 0));

		Assert.Equal(LocalizationLanguage.German, LocalizationModel.CurrentLanguage);
		Assert.False(OptionsModel.MusicEnabled);
		Assert.Equal(1, ((IUsersModel)new UsersModel()).GetUsersCount());
		Assert.True(PurchasesModel.IsLetterActived("Z"));
		// With no store connection, the test expects the price text "no internet".
		Assert.Equal("no internet", PurchasesModel.PurchaseProductPrice(Purchase.Type.GamesPack));
		Assert.NotNull(GameObject.Find("Main View"));
		Assert.Equal(new object[] { ScreensEvent.MustOpenGameCover }, _screens);
	}

	// J02
	[Fact]
	public void PremenuEntersTheOnlyUserWhenTheLanguageIsSaved()
	{
		// Ann is saved with 0 launches. Entering her at the pre-menu's end gives 1 in the model
		// and 1 in the saved list.
		Boot((int)LocalizationLanguage.French, 1, new User("Ann", 5, 0));
		Send(GameCoverEvent.Finished);
		Assert.Equal(new object[] { ScreensEvent.MustOpenGameCover, ScreensEvent.MustOpenMainMenu }, _screens);
		Assert.Equal("Ann", UsersModel.GetUserName());
		Assert.Equal(1, UsersModel.GetUserTimesAppLaunched());
		Assert.Equal(1, SavedUser(0).TimesAppLaunched);
	}

	[Fact]
	public void PremenuWithNoUserOffersTheUserScreenAndASkipAddsTheDefaultUser()
	{
		Boot((int)LocalizationLanguage.French, 1);
		Send(GameCoverEvent.Finished);
		// Index 0 is the game cover opened at start; index 1 is what the pre-menu's end opened.
		Assert.Equal(ScreensEvent.MustOpenChooseUser, _screens[1]);
		Assert.Equal(ChooseUserView.Type.Default, ((ScreensEventPayloads.OpenChooseUser)_payloads[1]).Type);

		// A skip with no users adds the default user, and it becomes the current one.
		Send(ChooseUserEvent.Skiped);
		Assert.Equal(ScreensEvent.MustOpenMainMenu, _screens[2]);
		Assert.True(UsersModel.IsDefaultUserNow());
		Assert.Equal(1, ((IUsersModel)new UsersModel()).GetUsersCount());
	}

	[Fact]
	public void PremenuWithoutSavedLanguageAsksForOneAndSavesIt()
	{
		// The None language stands for no saved language, so the pre-menu asks for one before the
		// main menu.
		Boot((int)LocalizationLanguage.None, 1, new User("Ann", 5, 0));
		Send(GameCoverEvent.Finished);
		Assert.Equal(ScreensEvent.MustOpenConfirmLanguage, _screens[1]);

		Send(ConfirmLanguageEvent.Confirmed, LocalizationLanguage.Spanish);
		Assert.Equal((int)LocalizationLanguage.Spanish, PlayerPrefs.GetInt("language"));
		// Assert.Same checks reference equality, so Config.Alphabet must be the Spanish table
		// itself, not a copy.
		Assert.Same(Config.SpanishAlphabet, Config.Alphabet);
		Assert.Equal(ScreensEvent.MustOpenMainMenu, _screens[2]);
	}

	// J13, J37
	[Fact]
	public void MinutesAreTrackedAndResetStatsClearsThem()
	{
		Boot((int)LocalizationLanguage.French, 1, new User("Ann", 5, 0));
		Send(GameCoverEvent.Finished);
		// Runs a little over 60 seconds of frame time, which the test expects to count as exactly
		// one minute, both live and in the saved user.
		Engine.Run(61f);
		Assert.Equal(1, UsersModel.GetUserMinutesPlayed());
		Assert.Equal(1, SavedUser(0).MinutesPlayed);

		Send(OptionsEvent.WantResetStats);
		Assert.Equal(0, UsersModel.GetUserMinutesPlayed());
		Assert.Equal(0, SavedUser(0).MinutesPlayed);
	}

	// J07
	[Fact]
	public void CloseQuitsAtOnceUntilTheRateUsPromptIsDueThenPromptsOncePerDay()
	{
		// The install day is set to yesterday's day of the year. With 1 entry, a close quits at
		// once with no prompt.
		PlayerPrefs.SetInt("abc_toyland_install_day", DateTime.Now.DayOfYear - 1);
		Boot((int)LocalizationLanguage.French, 1);
		Send(ScreensEvent.WantCloseGame);
		Assert.Contains("Application.Quit - #2", Engine.Log);

		CoreRig.Fresh();
		PlayerPrefs.SetInt("abc_toyland_install_day", DateTime.Now.DayOfYear - 1);
		// With 5 entries the prompt is due: the first close shows it instead of quitting, and the
		// second close quits.
		Boot((int)LocalizationLanguage.French, 5);
		Send(ScreensEvent.WantCloseGame);
		Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Application.Quit"));
		Send(ScreensEvent.WantCloseGame);
		Assert.Contains("Application.Quit - #2", Engine.Log);

		// Engine.Reset is used here instead of CoreRig.Fresh. The test expects the prompt already
		// shown today to be skipped, so on entry 6 the close quits at once.
		Engine.Reset();
		Boot((int)LocalizationLanguage.French, 6);
		Send(ScreensEvent.WantCloseGame);
		Assert.Contains("Application.Quit - #2", Engine.Log);
	}

	// J42
	[Fact]
	public void BuyAndRestoreLeaveThePurchasesUnpaidUntilTheStoreReportsAPurchase()
	{
		Boot((int)LocalizationLanguage.French, 1);
		int successes = 0;
		// Counts BuySuccess dispatches, so the test can tell that neither buy nor restore reported
		// success on its own.
		_dispatcher.AddListener(PurchasesServiceEvent.BuySuccess, () => successes++);

		Send(PurchasesEvent.WantBuy, Purchase.Type.GamesPack);
		Send(PurchasesEvent.RestorePurchases);
		Assert.False(PurchasesModel.IsLetterActived("Z"));
		Assert.Equal(0, successes);

		// The store reporting the product completes the purchase: letter Z unlocks and BuySuccess
		// fires once.
		Store.CompletePurchase("unlock_all_games");
		Assert.True(PurchasesModel.IsLetterActived("Z"));
		Assert.Equal(1, successes);
		((IPurchasesModel)new PurchasesModel()).Load();
		Assert.True(PurchasesModel.IsLetterActived("Z"));
	}

	// J08
	[Fact]
	public void CollectiblesRequestOpensTheCollectiblesScreen()
	{
		Boot((int)LocalizationLanguage.French, 1, new User("Ann", 5, 0));
		Send(ScreensEvent.WantOpenCollectibles);
		Assert.Equal(ScreensEvent.MustOpenCollectibles, _screens.Last());
	}

	// J09: the screen gets the live options, so its edits are what Home saves before the menu opens.
	[Fact]
	public void OptionsOpenWithTheLiveOptionsAndHomeSavesThemThenOpensTheMenu()
	{
		Boot((int)LocalizationLanguage.French, 1, new User("Ann", 5, 0));
		Send(ScreensEvent.WantOpenOptions);
		// The payload's Options is the object Home saves, so editing it here stands for the
		// screen's edits.
		var options = ((ScreensEventPayloads.OpenOptions)_payloads[_screens.IndexOf(ScreensEvent.MustOpenOptions)]).Options;
		options.MusicEnabled = false;
		options.PurchasesEnabled = false;

		Send(OptionsEvent.HomeClicked);
		// A default of -1 tells a missing key apart from a saved 0.
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("music", -1), PlayerPrefs.GetInt("OptionsModel_Purchases", -1)));
		Assert.Equal(ScreensEvent.MustOpenMainMenu, _screens.Last());
	}

	// J11: once confirmed, the command lets go, so a later confirm is not its business.
	[Fact]
	public void LanguageChosenFromOptionsIsSetSavedAndOptionsReopen()
	{
		Boot((int)LocalizationLanguage.French, 1, new User("Ann", 5, 0));
		Send(GameCoverEvent.Finished);
		Send(OptionsEvent.WantChooseLanguage);
		// A confirm screen opened from options is flagged, so confirming returns to options
		// instead of the main menu.
		Assert.True(((ScreensEventPayloads.OpenConfirmLanguage)_payloads.Last()).IsFromOptions);

		Send(ConfirmLanguageEvent.Confirmed, LocalizationLanguage.Spanish);
		Assert.Equal((int)LocalizationLanguage.Spanish, PlayerPrefs.GetInt("language"));
		Assert.Same(Config.SpanishAlphabet, Config.Alphabet);
		Assert.Equal(ScreensEvent.MustOpenOptions, _screens.Last());

		// The second confirm comes after the command has finished, so the saved language stays
		// Spanish.
		Send(ConfirmLanguageEvent.Confirmed, LocalizationLanguage.German);
		Assert.Equal((int)LocalizationLanguage.Spanish, PlayerPrefs.GetInt("language"));
	}

	// J12: adding the first child hands it the default player's stats; choosing it reopens options.
	[Fact]
	public void UsersEditedFromOptionsAreSavedAndChoosingOneReopensOptions()
	{
		Boot((int)LocalizationLanguage.French, 1, User.CreateDefaultUser());
		Send(GameCoverEvent.Finished);
		Send(OptionsEvent.WantEditUsers, ChooseUserView.Type.FromOptionsAdd);
		var open = (ScreensEventPayloads.OpenChooseUser)_payloads.Last();
		Assert.Equal(ChooseUserView.Type.FromOptionsAdd, open.Type);

		var bob = new User("Bob", 4, 1);
		// The payload's Users list is the one UsersChanged saves. After the save, Bob is the first
		// saved user, in the default user's place.
		open.Users.Add(bob);
		Send(ChooseUserEvent.UsersChanged);
		Assert.Equal(("Bob", 1), (SavedUser(0).Name, SavedUser(0).TimesAppLaunched));
		Assert.Equal(ScreensEvent.MustOpenChooseUser, _screens.Last());

		// Choosing Bob makes him current and raises his launches from 1 to 2.
		Send(ChooseUserEvent.Choosed, bob);
		Assert.Equal(("Bob", 2), (UsersModel.GetUserName(), SavedUser(0).TimesAppLaunched));
		Assert.Equal(ScreensEvent.MustOpenOptions, _screens.Last());
	}

	// J16
	[Fact]
	public void OpeningAGameGivesTheUsersDifficultyAndMarksTheNameGamePlayed()
	{
		var ann = new User("Ann", 5, 0);
		// Five finished Clay games feed the difficulty given to the next Clay game.
		for (int i = 0; i < 5; i++)
		{
			ann.IncrementFinishedTimes(MiniGame.Clay);
		}
		Boot((int)LocalizationLanguage.French, 1, ann);
		Send(GameCoverEvent.Finished);

		Send(ScreensEvent.WantOpenMiniGame, new ScreensEventPayloads.OpenMiniGame(MiniGame.Clay, "B", 0.9f));
		var open = (ScreensEventPayloads.OpenMiniGame)_payloads[_screens.IndexOf(ScreensEvent.MustOpenMiniGame)];
		Assert.Equal((MiniGame.Clay, "B"), (open.MiniGame, open.Letter));
		// The 0.9 sent in the request is replaced: the test expects 0.4 + 0.15, compared to 4
		// decimal places.
		Assert.Equal(0.4f + 0.15f, open.Difficulty, 4);
		Assert.False(UsersModel.HasUserPlayedNameGame());

		// Only opening BonusName marks the name game as played; the Clay opening before it left
		// the mark unset.
		Send(ScreensEvent.WantOpenMiniGame, new ScreensEventPayloads.OpenMiniGame(MiniGame.BonusName, "A"));
		Assert.True(UsersModel.HasUserPlayedNameGame());
	}

	// J17: progress runs 1..5 and starts again; the fifth finish gives a collectible, saved at once.
	[Fact]
	public void GamesAreCountedAndEveryFifthFinishGivesAReward()
	{
		Boot((int)LocalizationLanguage.French, 1, new User("Ann", 5, 0));
		Send(GameCoverEvent.Finished);
		var outros = new List<MiniGameEventPayloads.MustShowOutro>();
		_dispatcher.AddListener(MiniGameEvent.MustShowOutro, e => outros.Add((MiniGameEventPayloads.MustShowOutro)e.data));
		// Sets the current activity to Clay with letter B before the game starts.
		ActivitiesSet.UpdateCurrent(MiniGame.Clay, "B");

		Send(MiniGameEvent.Started, "B");
		for (int i = 0; i < 6; i++)
		{
			// A seed whose first roll picks the collectible rather than a bonus game.
			RandomSeed.Set(1);
			Send(MiniGameEvent.Finished, MiniGame.Clay);
		}
		Send(MiniGameEvent.HomeClicked, new MiniGameEventPayloads.HomeClicked(MiniGame.Clay, true));
		Send(MiniGameEvent.HomeClicked, new MiniGameEventPayloads.HomeClicked(MiniGame.Clay, false));

		// Progress wraps after 5, so six finishes give 1,2,3,4,5,1, and only the fifth has a
		// reward.
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 1 }, outros.Select(o => o.Progress));
		Assert.Equal(new[] { false, false, false, false, true, false }, outros.Select(o => o.HasBonus));
		var ann = SavedUser(0);
		// Starting once gives 1 play for B, six finishes count 6, and only one of the two Home
		// clicks counts as quitting.
		Assert.Equal(new[] { 1, 6, 1 }, new[] { ann.PlayedTimesByLetter["B"], ann.FinishedTimesByMiniGame[MiniGame.Clay], ann.QuittingTimesByMiniGame[MiniGame.Clay] });
		((IPurchasesModel)new PurchasesModel()).Load();
		Assert.True(PurchasesModel.IsCollected(outros[4].Collectible));
		// The pre-menu's end and each of the two Home clicks open the main menu, which makes
		// three.
		Assert.Equal(3, _screens.Count(s => (ScreensEvent)s == ScreensEvent.MustOpenMainMenu));
	}

	// J38: the first start schedules the two offers on their weekdays and retention 1-3 at 19:00 on
	// their days, and saves the offers' fire days; a later start reschedules only the third retention,
	// cancelling the old one.
	[Fact]
	public void PremenuEndSchedulesRetentionNotificationsAndSavesThem()
	{
		Boot((int)LocalizationLanguage.French, 1, new User("Ann", 5, 0));
		Send(GameCoverEvent.Finished);
		// Each active notification is saved as "<id>_<name>". The id indexes the scheduled
		// notifications and the name is matched below.
		Func<string[]> active = () => ((List<object>)Com.Norbenia.Utils.Json.Deserialize(new StringReader(PlayerPrefs.GetString("active_notifications")))).Cast<string>().ToArray();
		var first = active();
		Assert.Equal(new[] { "UpgradeOffering", "SuperUpgradeOffering", "FirstRetensionMessage", "SecondRetensionMessage", "ThirdRetensionMessage" }, first.Select(a => a.Split('_')[1]));
		var scheduled = first.Select(a => LocalNotificationManager.Instance.Scheduled[int.Parse(a.Split('_')[0])]).ToArray();
		Assert.Equal(new[] { "1", "1", "2", "2", "2" }, scheduled.Select(n => n.BannerType));
		// The three retention messages fire 2, 4 and 5 days from today, each at 19:00.
		Assert.Equal(new[] { (2, 19), (4, 19), (5, 19) }, scheduled.Skip(2).Select(n => ((n.FireTime.Date - DateTime.Today).Days, n.FireTime.Hour)));
		// The two offers are sorted by weekday, since their scheduled order depends on the current
		// day.
		Assert.Equal(new[] { (DayOfWeek.Wednesday, 19), (DayOfWeek.Saturday, 11) }, scheduled.Take(2).Select(n => (n.FireTime.DayOfWeek, n.FireTime.Hour)).OrderBy(o => o.DayOfWeek));
		Assert.Equal(new[] { PlayerPrefs.GetInt("first_offer_fire_day"), PlayerPrefs.GetInt("second_offer_fire_day") }, scheduled.Take(2).Select(n => n.FireTime.DayOfYear));
		// The entry count goes from 1 to 2 at this start.
		Assert.Equal((1, 2), (PlayerPrefs.GetInt("offer_notifications"), PlayerPrefs.GetInt("app_entered_times")));
		Assert.Contains("ThirdRetensionMessage", PlayerPrefs.GetString("notifications_dates_config"));

		Engine.Reset();
		((IUsersModel)new UsersModel()).GetUsers().Clear();
		Boot((int)LocalizationLanguage.French, 2, new User("Ann", 5, 0));
		Send(GameCoverEvent.Finished);
		var second = active();
		// The offers and the first two retentions keep their ids. Only the third is rescheduled,
		// and its old id is no longer scheduled.
		Assert.Equal(first.Take(4), second.Take(4));
		Assert.NotEqual(first[4], second[4]);
		Assert.False(LocalNotificationManager.Instance.Scheduled.ContainsKey(int.Parse(first[4].Split('_')[0])));
	}

	// J39: the eighth entry asks for the cross-app offer, the fifth for the upgrade offer, and the
	// first offer's fire day for the offer before any other; their prefabs are missing here, so the
	// load shows which popup was asked for.
	[Fact]
	public void PopupNotificationPicksTheOfferByEntryCount()
	{
		// The popups have no prefabs, so the load's log line shows which popup was asked for.
		const string crossApp = "Resources.Load(\"Prefabs/UI/Popups/CrossAppOffer\"): no such asset, null";
		const string offer = "Resources.Load(\"Prefabs/UI/Popups/OfferNotification\"): no such asset, null";
		// Seven saved entries make this start the eighth, which asks for the cross-app offer.
		Boot((int)LocalizationLanguage.French, 7, new User("Ann", 5, 0));
		Send(GameCoverEvent.Finished);
		Assert.Contains(crossApp, Engine.Log);
		Assert.DoesNotContain(offer, Engine.Log);

		CoreRig.Fresh();
		// Four saved entries make this start the fifth, which asks for the upgrade offer.
		Boot((int)LocalizationLanguage.French, 4, new User("Ann", 5, 0));
		Send(GameCoverEvent.Finished);
		Assert.Contains(offer, Engine.Log);
		Assert.DoesNotContain(crossApp, Engine.Log);

		CoreRig.Fresh();
		// With the first offer due today, that offer wins even on the eighth entry.
		PlayerPrefs.SetInt("offer_notifications", 1);
		PlayerPrefs.SetInt("first_offer_fire_day", DateTime.Now.DayOfYear);
		Boot((int)LocalizationLanguage.French, 7, new User("Ann", 5, 0));
		Send(GameCoverEvent.Finished);
		Assert.Contains(offer, Engine.Log);
		Assert.DoesNotContain(crossApp, Engine.Log);
	}

	// J40: offline nothing is asked for; online the newer files and versions are saved, the next start
	// reads the new table and asks only for the versions.
	[Fact]
	public void ContentUpdateSavesNewerFilesAndVersionsAndOfflineWritesNothing()
	{
		Boot((int)LocalizationLanguage.French, 1, new User("Ann", 5, 0));
		Engine.Run(1f);
		// No web folder is set, so the connection check fails and no ContentUpdater object is
		// created.
		Assert.Contains("NO INTERNET CONNECTION", Engine.Log);
		Assert.Null(GameObject.Find("ContentUpdater"));
		Assert.DoesNotContain(Engine.Log, line => line.StartsWith("DownloadFileByUrl"));
		// Offline, only PlayerPrefs.json is in the data folder.
		Assert.Equal(new[] { "PlayerPrefs.json" }, Directory.GetFiles(Engine.DataFolder).Select(Path.GetFileName));
		Assert.False(PlayerPrefs.HasKey("localization_version"));
		Assert.NotNull(GameObject.Find("Main View"));

		CoreRig.Fresh();
		Engine.WebFolder = Path.Combine(Engine.DataFolder, "..", Path.GetFileName(Engine.DataFolder) + "-web");
		Directory.CreateDirectory(Path.Combine(Engine.WebFolder, "www.example.com"));
		const string cdn = "cdn.example/ABCToylandIOS/";
		// Both versions are newer than anything saved, so both tables are downloaded.
		CoreRig.Web(cdn + "versions_data.json", Encoding.UTF8.GetBytes("{\"localization_version\": 2, \"notifications_version\": 1.5}"));
		CoreRig.Web(cdn + "localization.json", Encoding.UTF8.GetBytes("{\"localization\": [{\"id\": \"Hello\", \"en_us\": \"Hello\", \"en_uk\": \"Hello\", \"po\": \"Olá\", \"ge\": \"Hallo\", \"fr\": \"Bonjour\", \"sp_1\": \"Hola\", \"sp_2\": \"Hola\", \"it\": \"Ciao\"}]}"));
		CoreRig.Web(cdn + "notifications.json", Encoding.UTF8.GetBytes("{\"RateUs\": \"2\"}"));
		var files = new[] { "localization.json", "crossofferimage.png", "featured_image_0.png", "featured_image_1.png", "featured_image_2.png", "FR_video.mp4" };
		// localization.json is skipped because it is served above with real content; each other
		// file's content is just its own name.
		foreach (var file in files.Skip(1))
		{
			CoreRig.Web(cdn + file, Encoding.UTF8.GetBytes(file));
		}
		Boot((int)LocalizationLanguage.French, 1, new User("Ann", 5, 0));
		Engine.Run(1f);
		// The files are written on threads of their own.
		Assert.True(SpinWait.SpinUntil(() => files.All(f => File.Exists(Path.Combine(Engine.DataFolder, f)) && new FileInfo(Path.Combine(Engine.DataFolder, f)).Length > 0), 5000));
		Assert.Equal("crossofferimage.png", File.ReadAllText(Path.Combine(Engine.DataFolder, "crossofferimage.png")));
		Assert.Equal((2f, 1.5f), (PlayerPrefs.GetFloat("localization_version", 0f), PlayerPrefs.GetFloat("notifications_version", 0f)));
		Assert.Equal("{\"RateUs\": \"2\"}", PlayerPrefs.GetString("notifications_dates_config"));

		Engine.Reset();
		((IUsersModel)new UsersModel()).GetUsers().Clear();
		// The saved versions now match the server's, so the second start fetches only
		// versions_data.json and reads the downloaded table.
		Boot((int)LocalizationLanguage.French, 2, new User("Ann", 5, 0));
		Engine.Run(1f);
		Assert.Equal("Bonjour", LocalizationModel.GetStringFor("Hello"));
		Assert.Equal(new[] { "DownloadFileByUrl - https://" + cdn + "versions_data.json" }, Engine.Log.Where(line => line.StartsWith("DownloadFileByUrl")));
	}

	// J33: the fetched promo is parsed, the session counted and the other app tagged as not installed;
	// the pre-menu's end shows the promo's image, and Download goes through the host's gate to its URL.
	[Fact]
	public void RemotePromoShowsAtThePremenuEndAndDownloadOpensItsUrlAfterTheGate()
	{
		Engine.WebFolder = Path.Combine(Engine.DataFolder, "..", Path.GetFileName(Engine.DataFolder) + "-web");
		// Promo 1 is the other app, whose image the web folder serves; promo 2's image is never
		// served.
		CoreRig.Web("remote_config.json", Encoding.UTF8.GetBytes(System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, string>
		{
			{ "promo_ids_unity", "1,2" }, { "promo_package_1", "com.example.other" }, { "promo_url_1", "https://store.example/other" },
			{ "promo_image_1", "https://promo.example/other.png?size=6" }, { "promo_events_1", "1_abrir" },
			{ "promo_package_2", "com.example.third" }, { "promo_url_2", "https://store.example/third" },
			{ "promo_image_2", "https://promo.example/missing.png" }, { "promo_events_2", "0_cerrar" },
			{ "promo_unity_session_key", "s1" }, { "promo_unity_tagapps", "com.example.other" },
		})));
		// A 6x5 image whose row 0 is red and all other rows blue.
		CoreRig.Web("promo.example/other.png", CoreRig.Png(6, 5, (x, y) => y == 0 ? new Color32(255, 0, 0, 255) : new Color32(0, 0, 255, 255)));
		Boot((int)LocalizationLanguage.French, 1, new User("Ann", 5, 0));
		// Tagging the apps is the fetch continuation's last step.
		Assert.True(LoggedSoon("[Push] tag installed_com.example.other=False"));
		Assert.Contains("* < PromoId: 1, sessionCount: 1, evenType: OPEN >", Engine.Log);
		Assert.Equal(1, PlayerPrefs.GetInt("s1"));

		Send(GameCoverEvent.Finished);
		Engine.Run(1f);
		var promo = GameObject.Find("CrossPromoManager");
		// The image URL's query is dropped when it is read, so the 6x5 file is found and shown.
		var texture = (Texture2D)promo.GetComponentInChildren<RawImage>().texture;
		Assert.Equal((6, 5, Color.red, new Color(0f, 0f, 1f, 1f)), (texture.width, texture.height, texture.GetPixel(0, 0), texture.GetPixel(5, 4)));
		Assert.Equal(1f, promo.GetComponent<CanvasGroup>().alpha);
		Assert.Contains("[FirebaseAnalytics] LogEvent Popup_CrossPromo action=Impression-1, label=1_abrir", Engine.Log);

		// The main menu's gate, passed, opens the promo's URL.
		CrossPromoManager.Instance.m_OnParentalGateMustOpen += CrossPromoManager.Instance.OpenPromoURL;
		promo.transform.Find("DownloadBtn").GetComponent<Button>().onClick.Invoke();
		Assert.Contains("Application.OpenURL: https://store.example/other", Engine.Log);

		// Back on the main menu, once the promo has faded out, takes the close promo; its image can't be
		// had, and the game still quits.
		Engine.Run(1f);
		// Quitting is routed through WantCloseGame. With 1 entry that quits at once, after the
		// close promo fails to load its image.
		CrossPromoManager.Instance.m_OnUserWantsToQuit += () => Send(ScreensEvent.WantCloseGame);
		Assert.True(CrossPromoManager.Instance.CheckCloseCondition());
		Engine.Run(1f);
		Assert.Contains("Application.Quit", Engine.Log);
	}

	// J41: both parameters join in GA's action and go apart to Flurry; a second one alone is dropped.
	[Fact]
	public void AnalyticsEventsReachGoogleAnalyticsAndFlurry()
	{
		Boot((int)LocalizationLanguage.French, 1, new User("Ann", 5, 0));
		Assert.Contains("[GoogleAnalyticsV3] StartSession", Engine.Log);
		Assert.Contains("[Flurry] StartSession", Engine.Log);

		AnalyticsService.Log(AnalyticsService.GamePlayedTimes, "B", "4");
		// Both values are joined with three underscores for Google Analytics and sent as two
		// parameters to Flurry.
		Assert.Contains("[GoogleAnalyticsV3] event GamePlayedTimes / B___4", Engine.Log);
		Assert.Contains("[Flurry] LogEvent GamePlayedTimes first_param=B, second_param=4", Engine.Log);

		// With an empty first value, Google Analytics gets no action and Flurry gets no
		// parameters.
		AnalyticsService.Log(AnalyticsService.MainMenuOpened, "", "4");
		Assert.Contains("[GoogleAnalyticsV3] event MainMenuOpened", Engine.Log);
		Assert.Contains("[Flurry] LogEvent MainMenuOpened ", Engine.Log);
	}

	// J32, J33: the more tab shows from the sixth main menu opening until closed this session; the
	// remote promo, never initialised (fetch failed), declines every check.
	[Fact]
	public void MoreTabShowsAfterSixMenuOpeningsAndTheUninitialisedPromoDeclines()
	{
		Boot((int)LocalizationLanguage.French, 1, new User("Ann", 5, 0));
		for (int i = 0; i < 5; i++)
		{
			// Five openings are one short of the six the more tab needs.
			Send(ScreensEvent.WantOpenMainMenu);
		}
		Assert.False(CrossPromoModel.IsMoreTabNeedShown());
		Send(ScreensEvent.WantOpenMainMenu);
		Assert.True(CrossPromoModel.IsMoreTabNeedShown());
		// The openings are counted in PlayerPrefs, so the count survives the session.
		Assert.Equal(6, PlayerPrefs.GetInt("CrossPromo_OpenMainMenu"));
		CrossPromoModel.MarkAsWasClosedCurrentSession();
		Assert.False(CrossPromoModel.IsMoreTabNeedShown());

		// No web folder is set, so the remote config fetch fails, the promo never initialises, and
		// all four checks decline.
		Assert.True(LoggedSoon("Fetch failed for unknown reason"));
		var promo = CrossPromoManager.Instance;
		Assert.False(promo.CheckOpenCondition() || promo.CheckCloseCondition() || promo.CheckPurchaseCondition() || promo.CheckParentGateCondition());
	}
}
