using System;
using System.IO;
using System.Linq;
using System.Reflection;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Velterel.Constants;
using Velterel.Controller;
using Velterel.Model;
using Velterel.Service;
using Velterel.Utils;
using Velterel.View;
using Velterel.View.Components;
using Velterel.View.OptionsSubviews;
using Velterel.View.Utils;
using Xunit;

public class ViewTests
{
	public ViewTests()
	{
		Engine.DataFolder = Path.Combine(Path.GetTempPath(), "views-" + Guid.NewGuid().ToString("N"));
		Engine.ResourcesFolder = Path.Combine(System.AppContext.BaseDirectory, "Resources");
		Engine.Reset();
	}

	private static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	/// <summary>Sets an inspector field, as Unity's deserializer would.</summary>
	private static void Wire(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}

	// J03-J05: the premenu loaders finish after delay + duration; a stopped one never finishes.
	[Fact]
	public void LoaderFinishesAfterDelayAndDurationButNeverOnceStopped()
	{
		var loader = Add<LoadingBackground>("loader");
		int finished = 0;
		loader.OnFinished = () => finished++;

		loader.Play(Color.white, Color.white, 1f, 0.5f, false);
		Engine.Run(1.4f);
		Assert.Equal(0, finished);
		Engine.Run(0.2f);
		Assert.Equal(1, finished);

		loader.Play(Color.white, Color.white, 1f, 0.5f, false);
		Engine.Run(1f);
		loader.Reset();
		loader.Stop();
		Engine.Run(2f);
		Assert.Equal(1, finished);
	}

	// J03: a tap ends the game cover's loader early; the other screens' loaders ignore taps.
	[Fact]
	public void TapFinishesOnlyTheLoaderThatFinishesOnTap()
	{
		var cover = Add<LoadingBackground>("cover");
		var language = Add<LoadingBackground>("language");
		int coverFinished = 0, languageFinished = 0;
		cover.OnFinished = () => coverFinished++;
		language.OnFinished = () => languageFinished++;
		cover.Play(Color.white, Color.white, 3f, 0.5f, true);
		language.Play(Color.white, Color.white, 3f, 0.5f, false);
		Engine.Run(0.2f);

		InputState.Touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(10f, 20f) });
		Assert.True(TouchUtil.IsTouchBegin);
		Assert.Equal(new Vector2(10f, 20f), TouchUtil.GetTouchPosition());
		Engine.Step();

		Assert.Equal(1, coverFinished);
		Assert.Equal(0, languageFinished);
	}

	// World screen changes: the views swap while the transition covers the screen, then it goes.
	[Fact]
	public void BetweenScreenSwapsWhileCoveredAndRemovesItself()
	{
		var between = Add<BetweenScreen>("between");
		float alphaAtBetween = -1f;
		between.OnBetween = () => alphaAtBetween = between.GetComponent<CanvasGroup>().alpha;

		between.Play();
		Engine.Run(Config.FadingDuration * 2f + 0.1f);

		Assert.Equal(1f, alphaAtBetween);
		Assert.True(between == null);
	}

	// J09-J14: the options subviews' actions reach the view's dispatcher as the options events,
	// and the settings switches edit the options in place.
	[Fact]
	public void OptionsActionsDispatchTheirEventsAndSwitchesEditOptions()
	{
		new AnalyticsService().Init();
		var view = Add<OptionsView>("options");
		view.dispatcher = new EventDispatcher();
		var settings = view.gameObject.AddComponent<SettingsSubview>();
		var stats = view.gameObject.AddComponent<StatsSubview>();
		var more = view.gameObject.AddComponent<MoreSubview>();
		var music = Add<Toggle>("music");
		Wire(settings, "_toggleMusic", music);
		Wire(settings, "_toggleSound", Add<Toggle>("sound"));
		Wire(settings, "_togglePurchases", Add<Toggle>("purchases"));
		Wire(view, "_settingsSubview", settings);
		Wire(view, "_statsSubview", stats);
		Wire(view, "_moreSubview", more);
		var events = new System.Collections.Generic.List<string>();
		foreach (var key in new object[] { OptionsEvent.WantChooseLanguage, OptionsEvent.WantEditUsers, OptionsEvent.WantResetStats, PurchasesEvent.RestorePurchases })
		{
			view.dispatcher.AddListener(key, (IEvent e) => events.Add(e.type + (e.data != null ? ":" + e.data : "")));
		}
		var options = new Options { MusicEnabled = true, SoundEnabled = true, PurchasesEnabled = true };

		view.StartWith(new ScreensEventPayloads.OpenOptions(options));
		music.isOn = false;
		settings.OnLanguageClick();
		settings.OnAddUserClick();
		settings.OnSelectUserClick();
		settings.OnManageUsersClick();
		stats.OnResetStatsClicked();
		more.OnRestorePurchasesClick();

		Assert.False(options.MusicEnabled);
		Assert.True(options.SoundEnabled);
		Assert.Equal(new[] { "WantChooseLanguage", "WantEditUsers:FromOptionsAdd", "WantEditUsers:FromOptionsSelect",
			"WantEditUsers:FromOptionsManage", "WantResetStats", "RestorePurchases" }, events);
	}

	// Meshes of every screen: the angle and width rules the shape builders' callers rely on.
	[Fact]
	public void MeshShapesFollowTheirCallersGeometry()
	{
		// A rounded line of thickness 1 from (0,0) to (2,0) reaches half the thickness beyond both ends.
		var line = new MeshUtil.MetaMesh();
		MeshUtil.AddLine(line, Vector2.zero, new Vector2(2f, 0f), 1f, Color.red, true, 6);
		Assert.Equal(-0.5f, line.Vertices.Min(v => v.x), 3);
		Assert.Equal(2.5f, line.Vertices.Max(v => v.x), 3);
		Assert.Equal(0.5f, line.Vertices.Max(v => v.y), 3);
		Assert.Equal(line.Vertices.Count, line.Colors.Count);

		// Corners count degrees from +Y counter-clockwise: 0..90 is the upper-left quarter.
		var corner = new MeshUtil.MetaMesh();
		MeshUtil.AddCorner(corner, Vector3.zero, 0, 90, 1f, 6, Color.red);
		Assert.All(corner.Vertices, v => Assert.True(v.x <= 1e-4f && v.y >= -1e-4f));
		Assert.Equal(-1f, corner.Vertices.Min(v => v.x), 3);
		Assert.Equal(1f, corner.Vertices.Max(v => v.y), 3);

		// A half-rounded line rounds the left side of a->b and reaches its thickness beyond the
		// ends along the straight side (the marker cap's bottom edge).
		var halfRounded = new MeshUtil.MetaMesh();
		MeshUtil.AddLineHalfRounded(halfRounded, new Vector2(1f, 0f), new Vector2(-1f, 0f), 0.2f, Color.red);
		Assert.Equal(1.2f, halfRounded.Vertices.Max(v => v.x), 3);
		Assert.Equal(-0.1f, halfRounded.Vertices.Min(v => v.y), 3);
		Assert.Contains(new Vector3(1.2f, 0.1f, 0f), halfRounded.Vertices.Select(v => new Vector3((float)Math.Round(v.x, 3), (float)Math.Round(v.y, 3), 0f)));

		// A strip continues from the last two vertices: quad (p1, p2, p3, p4) then (p3, q1, q2, p4).
		var strip = new MeshUtil.MetaMesh();
		MeshUtil.AddTetragon(strip, new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f), Color.red);
		MeshUtil.AddTetragonTo(strip, new Vector2(2f, 1f), new Vector2(2f, 0f), Color.red);
		Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 2, 4, 5, 2, 5, 3 }, strip.Triangles);

		var mesh = MeshUtil.CreateMeshFrom(strip);
		mesh.ChangeVerticesAlpha(0.5f);
		Assert.All(mesh.colors, c => Assert.Equal(new Color(1f, 0f, 0f, 0.5f), c));
	}
}
