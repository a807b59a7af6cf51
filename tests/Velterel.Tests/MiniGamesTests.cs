using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Velterel.Constants;
using Velterel.Model;
using Velterel.View;
using Velterel.View.Components;
using Velterel.View.OutroSubviews;
using Velterel.View.TracingManagers;
using Velterel.View.TracingVO;
using Xunit;

public class MiniGamesTests
{
	public MiniGamesTests()
	{
		Engine.DataFolder = Path.Combine(Path.GetTempPath(), "games-" + Guid.NewGuid().ToString("N"));
		Engine.Reset();
	}

	private static void Wire(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}

	// J18: the intro starts a game on an open letter; on a locked one it shows the lock (whose
	// letter mesh is an engine asset missing here) and the game never starts.
	[Fact]
	public void IntroStartsTheGameOnlyOnAnOpenLetter()
	{
		((IPurchasesModel)new PurchasesModel()).Load();
		ActivitiesSet.UpdateCurrent(MiniGame.Puzzle, "A");
		var started = new List<string>();
		foreach (var letter in new[] { "A", "Z" })
		{
			var intro = new GameObject("Intro").AddComponent<Intro>();
			Record.Exception(() => intro.Play(MiniGame.Puzzle, null, letter, () => started.Add(letter), () => { }));
		}

		Assert.Equal(new[] { "A" }, started);
	}

	// J19: after a letter game the outro's Next (pressed by itself after 4 s) opens the next
	// letter's game; after a tracing it opens the next letter's tracing.
	[Fact]
	public void GreatJobGoesToTheNextLettersGameOrTracing()
	{
		foreach (var played in new[] { MiniGame.Clay, MiniGame.Tracing })
		{
			ActivitiesSet.UpdateCurrent(played, "A");
			var go = new GameObject("GoodJob");
			go.SetActive(false);
			var goodJob = go.AddComponent<GoodJobSubview>();
			Wire(goodJob, "_gameObjectGreatJob", new GameObject("GreatJob"));
			Wire(goodJob, "_gameObjectNext", new GameObject("Next"));
			Wire(goodJob, "_touchDispatcherNext", new GameObject("NextTouch").AddComponent<TouchDispatcher>());
			go.SetActive(true);
			string next = null;
			goodJob.Show("A", (game, letter) => next = game + " " + letter);
			Engine.Run(6f);

			var expected = played == MiniGame.Tracing ? MiniGame.Tracing : ActivitiesSet.GetGameFor(1);
			Assert.Equal(expected + " " + Config.Alphabet[1], next);
		}
	}

	// J20: every one of the 15 stroke styles draws along the spline, and its finish animation runs.
	[Fact]
	public void EveryTraceStyleDrawsItsStrokeAndAnimates()
	{
		var spline = new SplineCalculator();
		for (var i = 0; i <= 20; i++)
		{
			spline.AddPoint(new Vector2(i * 0.5f, Mathf.Sin(i * 0.3f)));
		}
		foreach (TracePainter.Type type in Enum.GetValues(typeof(TracePainter.Type)))
		{
			var root = new GameObject(type.ToString()).transform;
			var painter = new TracePainter(root, type, 0f, spline);
			painter.UpdateView();
			for (var frame = 0; frame < 50; frame++)
			{
				painter.UpdateAnimation();
				Engine.Step();
			}

			Assert.True(root.Find("Trace").GetComponent<MeshFilter>().mesh.vertexCount > 0, type.ToString());
		}
	}

	// J24: a bubble that must be wrong shows another letter, in red.
	[Fact]
	public void WrongBubbleShowsAnotherLetterInRed()
	{
		var bubble = new GameObject("Bubble").AddComponent<BubbleItem>();
		var text = new GameObject("Text").AddComponent<TextMesh>();
		Wire(bubble, "_textMesh", text);

		bubble.Init("B", 1f, false, 0);

		Assert.False(bubble.isCorrect);
		Assert.NotEqual("B", text.text);
		Assert.Contains(text.text, Config.Alphabet);
		Assert.Equal(Color.red, text.color);
	}

	// J20: a drag from the start point along the waypoints traces the part; a drag that strays
	// further than the divergence from them drops the trace, and the part stays untraced.
	[Fact]
	public void DragAlongTheWaypointsTracesThePartButAStrayDragDoesNot()
	{
		new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		var guide = new GameObject("GuidePoints").AddComponent<GuidePointsManager>();
		var points = new List<GameObject>();
		foreach (var x in new[] { -3f, 0f, 3f })
		{
			var point = new GameObject("Point");
			point.AddComponent<MeshRenderer>();
			point.transform.SetParent(guide.transform, false);
			point.transform.localPosition = new Vector3(x, 0f, 0f);
			points.Add(point);
		}
		var subPart = new SubPart();
		Wire(subPart, "_points", points);
		var part = new Part();
		Wire(part, "_subParts", new List<SubPart> { subPart });
		Wire(guide, "_parts", new List<Part> { part });
		guide.Init(0.8f);
		var traced = 0;
		var manager = new PartManager(guide.transform, 0f, TracePainter.Type.Road, 0.8f, guide, part) { OnSuccess = () => traced++ };

		// One unit is 108 px on the 1080 px high screen of the size-5 camera at the origin.
		void Drag(float strayY)
		{
			for (var i = 0; i <= 25; i++)
			{
				var x = -3f + i * 0.25f;
				InputState.Touches.Clear();
				InputState.Touches.Add(new Touch { phase = i == 0 ? TouchPhase.Began : (i == 25 ? TouchPhase.Ended : TouchPhase.Moved),
					position = new Vector2(960f + x * 108f, 540f + (Mathf.Abs(x) < 0.5f ? strayY : 0f) * 108f) });
				manager.Update();
			}
		}
		Drag(2f);
		Assert.Equal(0, traced);
		Drag(0f);
		Assert.Equal(1, traced);
	}

	// J21: the stencil holds the game's letter in exactly one slot among other letters, and only
	// that slot's position under the press counts as the right stencil.
	[Fact]
	public void OnlyTheSlotHoldingTheLetterIsTheRightStencilPosition()
	{
		var stencil = new GameObject("Stencil").AddComponent<Stencil>();
		stencil.Init(7, "A");
		var slots = new List<string>();
		foreach (Transform child in stencil.transform)
		{
			if (child.name != "border" && child.name != "middle")
			{
				slots.Add(child.name);
			}
		}

		Assert.Equal(4, slots.Count);
		Assert.Single(slots, s => s == "A");
		for (var i = 0; i < slots.Count; i++)
		{
			stencil.transform.localPosition = new Vector3(stencil.targetXPositions[i], 0f, 0.4f);
			Assert.Equal(slots[i] == "A", stencil.IsInCorrectPosition(1f));
		}
	}
}
