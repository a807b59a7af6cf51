using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using strange.extensions.dispatcher.eventdispatcher.impl;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Velterel;
using Velterel.Constants;
using Velterel.CrossPromo;
using Velterel.Model;
using Velterel.Service;
using Velterel.View;
using Velterel.View.Components;
using Velterel.View.Popups;
using Velterel.View.Utils;
using Xunit;

/// <summary>
/// Popups opened as PopupSystem opens them. The parental gate prefab is a test prefab holding the
/// gate and its CanvasGroup; its two inspector fields are wired as Unity's deserializer would.
/// </summary>
public class PopupsTests
{
	public PopupsTests()
	{
		var resources = Path.Combine(Path.GetTempPath(), "popups-" + Guid.NewGuid().ToString("N"));
		var shipped = Path.Combine(System.AppContext.BaseDirectory, "Resources");
		foreach (var file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
		{
			Write(resources, Path.GetRelativePath(shipped, file), File.ReadAllText(file));
		}
		Write(resources, UIPrefabPathes.Common.ParentalGate + ".prefab", "Velterel.View.Components.ParentalGate\nUnityEngine.CanvasGroup");
		Engine.DataFolder = Path.Combine(resources, "data");
		Engine.ResourcesFolder = resources;
		Engine.Reset();
		new AnalyticsService().Init();
		((IPurchasesModel)new PurchasesModel()).Load();
		((IPurchasesModel)new PurchasesModel()).AwailableProducts = new[] { new Purchase(Purchase.Type.GamesPack, "games") { PurchasePrice = "$2" } };
	}

	private static void Write(string folder, string path, string content)
	{
		var file = Path.Combine(folder, path);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, content);
	}

	private static void Wire(object target, string field, object value)
	{
		for (var type = target.GetType(); ; type = type.BaseType)
		{
			var info = type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);
			if (info != null)
			{
				info.SetValue(target, value);
				return;
			}
		}
	}

	/// <summary>A popup shown as PopupSystem shows it, with its own dispatcher as a mediated view has.</summary>
	private static T Show<T>(Action<object> onFinish, object extra = null) where T : BaseViewUI
	{
		var go = new GameObject(typeof(T).Name);
		go.AddComponent<CanvasGroup>();
		var popup = go.AddComponent<T>();
		popup.dispatcher = new EventDispatcher();
		((IPopup)popup).Show(null, onFinish, extra);
		return popup;
	}

	/// <summary>The gate the popup just opened, after its first frame.</summary>
	private static ParentalGate Gate(Component opener)
	{
		var gate = opener.GetComponentInChildren<ParentalGate>();
		gate.isLaunchedFromMain = true;
		Wire(gate, "_questText", new GameObject("Quest").AddComponent<TextMeshProUGUI>());
		Wire(gate, "_togglesContainer", new GameObject("Toggles").transform);
		Engine.Step();
		return gate;
	}

	/// <summary>Taps the gate's three numbers in order, as the spoken words ask.</summary>
	private static void Pass(ParentalGate gate)
	{
		var numbers = (int[])typeof(ParentalGate).GetField("_requiredNumbers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gate);
		foreach (var number in numbers)
		{
			gate.OnNumberPressed(new GameObject(number.ToString()).AddComponent<Toggle>());
		}
	}

	// J28: four misses on a number are forgiven (the gate starts over); the fifth fails it.
	[Fact]
	public void GatePassesAfterFourMissesAndFailsOnTheFifth()
	{
		var results = new List<bool>();
		var lenient = Gate(ViewUtil.Instantinate<ParentalGate>(UIPrefabPathes.Common.ParentalGate, null));
		lenient.OnFinished = results.Add;
		var strict = Gate(ViewUtil.Instantinate<ParentalGate>(UIPrefabPathes.Common.ParentalGate, null));
		strict.OnFinished = results.Add;

		foreach (var gate in new[] { lenient, strict })
		{
			var first = ((int[])typeof(ParentalGate).GetField("_requiredNumbers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gate))[0];
			for (var i = 0; i < (gate == lenient ? 4 : 5); i++)
			{
				gate.OnNumberPressed(new GameObject((first % 9 + 1).ToString()).AddComponent<Toggle>());
			}
		}
		Pass(lenient);
		Engine.Run(2f);

		Assert.Equal(new[] { false, true }, results);
	}

	// J29: a refused gate in the store opened from options finishes the store with no buy, and options
	// get their back key and the taps back; a passed gate buys the pack whose price shows.
	[Fact]
	public void PurchasePopupBuysOnlyThroughAPassedParentalGate()
	{
		Write(Engine.ResourcesFolder, UIPrefabPathes.Popups.GetFor(PopupType.Store) + ".prefab", "Velterel.View.Popups.StoreView\nUnityEngine.CanvasGroup");
		var options = new GameObject("Options").AddComponent<OptionsView>();
		options.dispatcher = new EventDispatcher();
		var homeClicks = 0;
		options.dispatcher.AddListener(OptionsEvent.HomeClicked, () => homeClicks++);
		options.OnStoreClicked();
		var refused = PopupSystem.Instance.GetComponentInChildren<StoreView>();
		refused.dispatcher = new EventDispatcher();
		Wire(refused, "_priceText", new GameObject("StorePrice").AddComponent<Text>());
		var bought = new List<object>();
		refused.dispatcher.AddListener(PurchasesEvent.WantBuy, e => bought.Add(e.data));
		refused.OnBuy();
		Gate(refused).OnClose();
		Engine.Run(2f);

		Assert.True(refused == null);
		Assert.Empty(bought);
		Assert.False(PopupSystem.Instance.IsRaycastBlocked());
		InputState.KeysDown.Add(KeyCode.Escape);
		Engine.Step();
		Assert.Equal(1, homeClicks);

		var results = new List<object>();
		var price = new GameObject("Price").AddComponent<Text>();
		var passed = Show<GamesPackView>(results.Add);
		Wire(passed, "_priceText", price);
		passed.dispatcher.AddListener(PurchasesEvent.WantBuy, e => bought.Add(e.data));
		passed.OnBuy();
		Pass(Gate(passed));
		Engine.Run(2f);

		Assert.Equal("$2", price.text);
		Assert.Equal(new object[] { Purchase.Type.GamesPack }, bought);
		Assert.Equal(new object[] { true }, results);
	}

	// J31: the super offer day's notification sells the super offer bundle.
	[Fact]
	public void SuperOfferNotificationSellsTheSuperOfferBundle()
	{
		var offer = Show<OfferNotificationView>(r => { }, new Dictionary<string, string> { { "type", "SuperUpgradeOffering" } });
		Wire(offer, "_priceText", new GameObject("Price").AddComponent<Text>());
		var bought = new List<object>();
		offer.dispatcher.AddListener(PurchasesEvent.WantBuy, e => bought.Add(e.data));
		offer.OnBuy();
		Pass(Gate(offer));
		Engine.Run(2f);

		Assert.Equal(new object[] { Purchase.Type.PremiumBundleSuperOffer }, bought);
	}

	// J30: a passed rating marks the app as rated and collects one gift letter through the context.
	[Fact]
	public void RatingMarksTheAppRatedAndCollectsAGiftLetter()
	{
		// The promo overlay the host places in the scene; only its instance is read here.
		new GameObject("CrossPromoManager").AddComponent<CrossPromoManager>();
		var app = new GameObject("AppContextView");
		app.AddComponent<AppContextView>();
		Engine.Step();
		var go = new GameObject("RateUs");
		go.transform.SetParent(app.transform, false);
		go.AddComponent<CanvasGroup>();
		var rateUs = go.AddComponent<RateUsView>();
		((IPopup)rateUs).Show(null, r => { }, null);
		var giftsBefore = PurchasesModel.GetActivedButNotCollected().Count;

		rateUs.OnRate();
		Pass(Gate(rateUs));
		Engine.Run(2f);

		Assert.Equal(1, PlayerPrefs.GetInt("app_was_rated"));
		Assert.Equal(giftsBefore - 1, PurchasesModel.GetActivedButNotCollected().Count);
	}

	// J34: the cross-app offer opens its link only behind the gate.
	[Fact]
	public void CrossAppOfferOpensItsLinkAfterTheGate()
	{
		var offer = Show<CrossAppOfferView>(r => { }, new Dictionary<string, string> { { "link", "https://example.com/app" } });
		offer.OnDownloadButton();
		Pass(Gate(offer));
		Engine.Run(2f);

		Assert.Contains("Application.OpenURL: https://example.com/app", Engine.Log);
	}

	// J36: the confirm popup shows its texts and answers false on cancel, once faded out.
	[Fact]
	public void ConfirmPopupAnswersFalseOnCancelAfterItsFade()
	{
		var go = new GameObject("Confirm");
		go.AddComponent<CanvasGroup>();
		var confirm = go.AddComponent<ConfirmPopup>();
		var message = new GameObject("Message").AddComponent<Text>();
		Wire(confirm, "_textMessage", message);
		Wire(confirm, "_textDo", new GameObject("Do").AddComponent<Text>());
		var results = new List<object>();
		((IPopup)confirm).Show(null, results.Add, new ConfirmPopup.InputInfo("Delete Ann?", "Delete"));

		confirm.OnCancelClick();
		Assert.Empty(results);
		Engine.Run(Config.FadingDuration + 0.1f);

		Assert.Equal("Delete Ann?", message.text);
		Assert.Equal(new object[] { false }, results);
	}
}
