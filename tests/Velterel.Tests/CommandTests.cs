using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
using Velterel.View;
using Xunit;

/// <summary>
/// The commands run through the app's own context, started as the host starts it. Screens have no
/// prefabs here, so MainView's load of one throws, as Unity's would; the events before it are
/// recorded.
/// </summary>
public class CommandTests
{
	/// <summary>
	/// A view that starts before the context, so the context injects it before START and it hears
	/// every screen event from the first.
	/// </summary>
	private class ScreensRecorder : EventView
	{
		public readonly List<object> Screens = new List<object>();
		public readonly List<object> Payloads = new List<object>();

		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher ContextDispatcher
		{
			get { return _contextDispatcher; }
			set
			{
				_contextDispatcher = value;
				foreach (ScreensEvent screen in Enum.GetValues(typeof(ScreensEvent)))
				{
					value.AddListener(screen, e => { Screens.Add(e.type); Payloads.Add(e.data); });
				}
			}
		}

		private IEventDispatcher _contextDispatcher;
	}

	private List<object> _screens;
	private List<object> _payloads;
	private IEventDispatcher _dispatcher;

	public CommandTests()
	{
		CoreRig.Fresh();
	}

	/// <summary>Builds the scene objects as the host does and runs the first frame: the context starts.</summary>
	private void Boot(int savedLanguage, int appEnteredTimes, params User[] users)
	{
		CoreRig.SaveUsers(users);
		PlayerPrefs.SetInt("language", savedLanguage);
		PlayerPrefs.SetInt("app_entered_times", appEnteredTimes);

		var recorder = new GameObject("Recorder").AddComponent<ScreensRecorder>();
		_screens = recorder.Screens;
		_payloads = recorder.Payloads;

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
		Wire(app.AddComponent<AppContextView>(), "_transformRoot", Child(app, "Root").transform);
		app.SetActive(true);

		Engine.Step();
		Engine.Step();
		_dispatcher = recorder.ContextDispatcher;
	}

	private static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	private static void Wire(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}

	private static User SavedUser(int index)
	{
		var list = (List<object>)Com.Norbenia.Utils.Json.Deserialize(new StringReader(PlayerPrefs.GetString("usersData")));
		return new User((string)list[index]);
	}

	/// <summary>Dispatches as a view would; the missing screen or popup prefab ends the chain.</summary>
	private void Send(object evt, object data = null)
	{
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
		IPurchasesModel purchases = new PurchasesModel();
		purchases.Load();
		purchases.AddPurchase(Purchase.Type.GamesPack);
		purchases.Save();
		PlayerPrefs.SetInt("music", 0);

		Boot((int)LocalizationLanguage.German, 4, new User("Ann", 5, 0));

		Assert.Equal(LocalizationLanguage.German, LocalizationModel.CurrentLanguage);
		Assert.False(OptionsModel.MusicEnabled);
		Assert.Equal(1, ((IUsersModel)new UsersModel()).GetUsersCount());
		Assert.True(PurchasesModel.IsLetterActived("Z"));
		Assert.Equal("no internet", PurchasesModel.PurchaseProductPrice(Purchase.Type.GamesPack));
		Assert.NotNull(GameObject.Find("Main View"));
		Assert.Equal(new object[] { ScreensEvent.MustOpenGameCover }, _screens);
	}

	// J02
	[Fact]
	public void PremenuEntersTheOnlyUserWhenTheLanguageIsSaved()
	{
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
		Assert.Equal(ScreensEvent.MustOpenChooseUser, _screens[1]);
		Assert.Equal(ChooseUserView.Type.Default, ((ScreensEventPayloads.OpenChooseUser)_payloads[1]).Type);

		Send(ChooseUserEvent.Skiped);
		Assert.Equal(ScreensEvent.MustOpenMainMenu, _screens[2]);
		Assert.True(UsersModel.IsDefaultUserNow());
		Assert.Equal(1, ((IUsersModel)new UsersModel()).GetUsersCount());
	}

	[Fact]
	public void PremenuWithoutSavedLanguageAsksForOneAndSavesIt()
	{
		Boot((int)LocalizationLanguage.None, 1, new User("Ann", 5, 0));
		Send(GameCoverEvent.Finished);
		Assert.Equal(ScreensEvent.MustOpenConfirmLanguage, _screens[1]);

		Send(ConfirmLanguageEvent.Confirmed, LocalizationLanguage.Spanish);
		Assert.Equal((int)LocalizationLanguage.Spanish, PlayerPrefs.GetInt("language"));
		Assert.Same(Config.SpanishAlphabet, Config.Alphabet);
		Assert.Equal(ScreensEvent.MustOpenMainMenu, _screens[2]);
	}

	// J13, J37
	[Fact]
	public void MinutesAreTrackedAndResetStatsClearsThem()
	{
		Boot((int)LocalizationLanguage.French, 1, new User("Ann", 5, 0));
		Send(GameCoverEvent.Finished);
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
		PlayerPrefs.SetInt("abc_toyland_install_day", DateTime.Now.DayOfYear - 1);
		Boot((int)LocalizationLanguage.French, 1);
		Send(ScreensEvent.WantCloseGame);
		Assert.Contains("Application.Quit - #2", Engine.Log);

		CoreRig.Fresh();
		PlayerPrefs.SetInt("abc_toyland_install_day", DateTime.Now.DayOfYear - 1);
		Boot((int)LocalizationLanguage.French, 5);
		Send(ScreensEvent.WantCloseGame);
		Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Application.Quit"));
		Send(ScreensEvent.WantCloseGame);
		Assert.Contains("Application.Quit - #2", Engine.Log);
	}

	// J42
	[Fact]
	public void BuyAndRestoreLeaveThePurchasesUnpaidUntilTheStoreReportsAPurchase()
	{
		Boot((int)LocalizationLanguage.French, 1);
		int successes = 0;
		_dispatcher.AddListener(PurchasesServiceEvent.BuySuccess, () => successes++);

		Send(PurchasesEvent.WantBuy, Purchase.Type.GamesPack);
		Send(PurchasesEvent.RestorePurchases);
		Assert.False(PurchasesModel.IsLetterActived("Z"));
		Assert.Equal(0, successes);

		Store.CompletePurchase("unlock_all_games");
		Assert.True(PurchasesModel.IsLetterActived("Z"));
		Assert.Equal(1, successes);
		((IPurchasesModel)new PurchasesModel()).Load();
		Assert.True(PurchasesModel.IsLetterActived("Z"));
	}
}
