using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Biz.cylaVik.ColoredMeshes;
using Biz.cylaVik.ColoredMeshes.Data;
using UnityEngine;
using UnityEngine.StandIn;
using Velterel;
using Velterel.Constants;
using Velterel.View.TracingManagers;
using Xunit;

public class ToolsTests
{
	private static readonly Color Red = new Color(1f, 0f, 0f, 1f);
	private static readonly Color Blue = new Color(0f, 0f, 1f, 1f);

	public ToolsTests()
	{
		Engine.DataFolder = Path.Combine(Path.GetTempPath(), "tools-" + Guid.NewGuid().ToString("N"));
		Engine.Reset();
	}

	/// <summary>
	/// 32x32, transparent: red A (x 3-8, y 4-9) and red B (x 12-19, y 10-15) on adjacent rows but not
	/// joined, so only the path check tells them apart; blue C (x 22-29, y 20-27).
	/// </summary>
	private static Texture2D ShapesTexture()
	{
		var texture = new Texture2D(32, 32, TextureFormat.RGBA32, false);
		for (int y = 0; y < 32; y++)
		{
			for (int x = 0; x < 32; x++)
			{
				bool red = x >= 3 && x <= 8 && y >= 4 && y <= 9 || x >= 12 && x <= 19 && y >= 10 && y <= 15;
				bool blue = x >= 22 && x <= 29 && y >= 20 && y <= 27;
				texture.SetPixel(x, y, red ? Red : blue ? Blue : new Color(0f, 0f, 0f, 0f));
			}
		}
		return texture;
	}

	/// <summary>Each group's colour and the bounds (minX, minY, maxX, maxY) of each of its outlines.</summary>
	private static List<(Color color, List<float[]> bounds)> Groups(Dictionary<string, object> data, Func<object, List<List<Vector2>>> rings)
	{
		return Enumerable.Range(0, data.Count).Select(i => (Dictionary<string, object>)data[i.ToString()]).Select(g =>
			((Color)g["color"], rings(g["vertices"]).Select(r => new[] { r.Min(p => p.x), r.Min(p => p.y), r.Max(p => p.x), r.Max(p => p.y) }).ToList())).ToList();
	}

	private static void AssertShapes(List<(Color color, List<float[]> bounds)> groups, float right, float top)
	{
		Assert.Equal(new[] { Red, Blue }, groups.Select(g => g.color));
		Assert.Equal(new[] { new[] { 3f, 4f, 8f + right, 9f + top }, new[] { 12f, 10f, 19f + right, 15f + top } }, groups[0].bounds);
		Assert.Equal(new[] { new[] { 22f, 20f, 29f + right, 27f + top } }, groups[1].bounds);
	}

	// J44: runs of each colour become left/right edges joined into one outline per shape.
	[Fact]
	public void TextureParserOutlinesEachShapeOfEachColour()
	{
		var data = TextureParser.CollectTextureData(ShapesTexture());
		var groups = Groups(data, v => (List<List<Vector2>>)v);
		AssertShapes(groups, 1f, 0.999f);
		var ring = ((List<List<Vector2>>)((Dictionary<string, object>)data["1"])["vertices"])[0];
		Assert.Equal(new Vector2(22f, 20f), ring[0]);
		Assert.Equal(new Vector2(30f, 20f), ring[ring.Count - 1]);

		var edge = new Texture2D(8, 4, TextureFormat.RGBA32, false);
		for (int y = 0; y < 4; y++)
		{
			for (int x = 0; x < 8; x++)
			{
				edge.SetPixel(x, y, x >= 5 && y >= 1 && y <= 2 ? Red : new Color(0f, 0f, 0f, 0f));
			}
		}
		var edgeRing = ((List<List<Vector2>>)((Dictionary<string, object>)TextureParser.CollectTextureData(edge)["0"])["vertices"])[0];
		Assert.Equal((5f, 8f), (edgeRing.Min(p => p.x), edgeRing.Max(p => p.x)));
	}

	// J45: the border walk goes round each shape's edge pixels and ends where it started.
	[Fact]
	public void BorderWalkParserClosesAnOutlineAroundEachShape()
	{
		var data = dorriRia.Tools.TextureParser.CollectTextureData(ShapesTexture());
		var groups = Groups(data, v => (List<List<Vector2>>)v);
		AssertShapes(groups, 0f, 0f);
		foreach (List<Vector2> ring in data.Values.SelectMany(g => (List<List<Vector2>>)((Dictionary<string, object>)g)["vertices"]))
		{
			Assert.Equal(ring[0], ring[ring.Count - 1]);
		}
		Assert.DoesNotContain(Engine.Log, line => line.Contains("Wasn't able"));
	}

	// J46: atlas data keeps each shape's optimised outline; TestUpdate nudges an edge vertex outwards.
	[Fact]
	public void AtlasDataParserOutlinesShapesAndNudgesEdgeVertices()
	{
		Texture2D texture = ShapesTexture();
		texture.SetPixel(0, 5, Red); // a lone pixel is no run and must not stretch the next one
		texture.SetPixel(1, 0, new Color(0f, 1f, 0f, 1f)); // a colour first met with no run must not end the scan
		var data = TextureDataParser.GetAtlasTexturesData(texture);
		var groups = Groups(data, v => (List<List<Vector2>>)((Dictionary<string, object>)v)["externalVertices"]);
		AssertShapes(groups, 1f, 0f);
		var ring = ((List<List<Vector2>>)((Dictionary<string, object>)((Dictionary<string, object>)data["1"])["vertices"])["externalVertices"])[0];
		Assert.Equal(new[] { new Vector2(22f, 20f), new Vector2(22f, 27f), new Vector2(30f, 27f), new Vector2(30f, 20f) }, ring);

		var inside = TextureDataParser.TestUpdate(new Vector2(15f, 12f), texture);
		Assert.Equal(15f, inside["xC"]);
		Assert.Equal(12f, inside["yC"]);
		var corner = TextureDataParser.TestUpdate(new Vector2(3f, 4f), texture);
		Assert.Equal(25f / 9f, corner["xC"], 0.001f);
		Assert.Equal(37f / 9f, corner["yC"], 0.001f);

		// Row 0 (x 0-10) reaches row 6 (x 8-12) by a one-pixel column at x 10, past a separate block
		// on rows 2-3: after that row gap the row-6 run gets an outline of its own, and none is empty.
		var gap = new Texture2D(20, 8, TextureFormat.RGBA32, false);
		for (int y = 0; y < 8; y++)
		{
			for (int x = 0; x < 20; x++)
			{
				bool red = y == 0 && x <= 10 || x == 10 && y <= 6 || y == 6 && x >= 8 && x <= 12 || (y == 2 || y == 3) && x <= 3;
				gap.SetPixel(x, y, red ? Red : new Color(0f, 0f, 0f, 0f));
			}
		}
		var rings = (List<List<Vector2>>)((Dictionary<string, object>)((Dictionary<string, object>)TextureDataParser.GetAtlasTexturesData(gap)["0"])["vertices"])["externalVertices"];
		Assert.Equal(new[] { 0f, 2f, 6f }, rings.Select(r => r.Min(p => p.y)));
	}

	// J47: a click parses each sprite of the atlas (rows counted from the atlas's top) into a mesh of its
	// shape's colour, written as <sprite>.json in the working directory.
	[Fact]
	public void ParsingTesterWritesAMeshFilePerAtlasSprite()
	{
		Engine.ResourcesFolder = Path.Combine(Engine.DataFolder, "Resources");
		var atlas = Path.Combine(Engine.ResourcesFolder, BoneAnimations.CarsDirectory + "PinkCar/texture");
		Directory.CreateDirectory(Path.GetDirectoryName(atlas));
		File.WriteAllBytes(atlas + ".png", CoreRig.Png(16, 32, (x, y) => x < 4 || x > 11 || y % 16 < 4 || y % 16 > 11 ? new Color32(0, 0, 0, 0) : y >= 16 ? new Color32(255, 0, 0, 255) : new Color32(0, 0, 255, 255)));
		File.WriteAllText(atlas + ".json", "{\"SubTexture\": [{\"name\": \"top\", \"x\": 0, \"y\": 0, \"width\": 16, \"height\": 16}, {\"name\": \"bottom\", \"x\": 0, \"y\": 16, \"width\": 16, \"height\": 16}]}");
		new GameObject("Tester").AddComponent<TextureParsingTester>();
		var workingDirectory = Environment.CurrentDirectory;
		Environment.CurrentDirectory = Engine.DataFolder;
		try
		{
			InputState.MouseButtonsDown.Add(0);
			Engine.Step();
		}
		finally
		{
			Environment.CurrentDirectory = workingDirectory;
		}

		foreach (var (sprite, blue) in new[] { ("top", 0.0), ("bottom", 1.0) })
		{
			var mesh = (Dictionary<string, object>)Com.Norbenia.Utils.Json.Deserialize(new StringReader(File.ReadAllText(Path.Combine(Engine.DataFolder, sprite + ".json"))));
			Assert.NotEmpty((List<object>)mesh["t"]);
			Assert.All((List<object>)mesh["c"], c => Assert.Equal(blue, Convert.ToDouble(((Dictionary<string, object>)c)["b"])));
		}
	}

	// J48: meshes -> data -> JSON -> atlas data -> one mesh with each submesh's colour and level depth.
	[Fact]
	public void ColoredMeshesSurviveAJsonRoundTrip()
	{
		var back = new Mesh { vertices = new[] { new Vector3(0f, 0f, 2f), new Vector3(1f, 0f, 2f), new Vector3(0f, 1f, 2f) }, triangles = new[] { 0, 1, 2 }, colors = Enumerable.Repeat(Red, 3).ToArray() };
		var front = new Mesh { vertices = new[] { new Vector3(0.12345f, 0f, 0f), new Vector3(1f, 1f, 0f), new Vector3(0f, 1f, 0f) }, triangles = new[] { 2, 1, 0 }, colors = Enumerable.Repeat(Blue, 3).ToArray() };
		var atlas = new ColoredMeshAtlasData();
		atlas.AddColoredMeshData(ColoredMeshSerializer.CreateFrom(new List<Mesh> { back, front }, "car", z => (int)z, 3));

		string json = Com.Norbenia.Utils.Json.Serialize(atlas.ToRawData());
		var loaded = new ColoredMeshAtlasData((Dictionary<string, object>)Com.Norbenia.Utils.Json.Deserialize(new StringReader(json)));
		Mesh mesh = ColoredMeshCreator.CreateFrom(loaded.GetColoredMeshData("car"), 0.5f);

		Assert.Equal(new[] { new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(0f, 1f, 0f),
			new Vector3(0.123f, 0f, 1f), new Vector3(1f, 1f, 1f), new Vector3(0f, 1f, 1f) }, mesh.vertices);
		Assert.Equal(new[] { 0, 1, 2, 5, 4, 3 }, mesh.triangles);
		Assert.Equal(new[] { Red, Red, Red, Blue, Blue, Blue }, mesh.colors);
	}

	// J49: points, normals and the arc-length table along a made curve.
	[Fact]
	public void SplineGivesPointsAndLengthsAlongTheCurve()
	{
		var spline = new SplineCalculator(10);
		for (int i = 0; i < 4; i++)
		{
			spline.AddPoint(new Vector2(i, 0f));
		}
		Assert.Equal(3f, spline.GetTotalLength(), 0.001f);
		Assert.Equal(new Vector2(1.5f, 1f), spline.GetSplinePoint(0.5f, 1f));
		Assert.Equal(1f, spline.GetLengthFor(1f / 3f), 0.01f);
		Assert.Equal(0.5f, spline.GetTimeFor(1.5f), 0.01f);
		Assert.Equal(2f / 3f, spline.GetTimeForReverse(1f), 0.01f);

		spline.AddPoint(new Vector2(3f, 3f));
		Assert.InRange(spline.GetTotalLength(), 5.9f, 6.5f);
		spline.RemovePoints(1);
		Assert.Equal(3f, spline.GetTotalLength(), 0.001f);
	}

	// J50: the testing scene starts its own context, whose start command asks for the tracing game.
	[Fact]
	public void TestingSceneStartsItsContextAndLoadsTheTracingGame()
	{
		new GameObject("TestingAppContextView").AddComponent<Testing.TestingAppContextView>();
		Engine.Step();
		Assert.Contains("Resources.Load(\"Prefabs/Game/MiniGames/Tracing/Tracing\"): no such asset, null", Engine.Log);
	}

	// J51: the movie plays at once; the fade runs black to white over the fading time, then scene 1 loads.
	[Fact]
	public void SplashPlaysTheMovieFadesToWhiteThenLoadsTheGameScene()
	{
		var splash = new GameObject("Splash");
		splash.SetActive(false);
		var view = splash.AddComponent<SplashVideo>();
		var camera = splash.AddComponent<Camera>();
		var group = splash.AddComponent<CanvasGroup>();
		typeof(SplashVideo).GetField("_camera", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, camera);
		typeof(SplashVideo).GetField("_canvasGroup", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, group);
		splash.SetActive(true);
		Assert.Contains("Handheld.PlayFullScreenMovie: splashvideo.mp4", Engine.Log);

		Engine.Run(Config.FadingDuration / 2f);
		Assert.InRange(group.alpha, 0.3f, 0.7f);
		Assert.InRange(camera.backgroundColor.g, 0.3f, 0.7f);
		Assert.DoesNotContain("SceneManager.LoadScene: 1", Engine.Log);

		Engine.Run(Config.FadingDuration);
		Assert.Equal((1f, Color.white), (group.alpha, camera.backgroundColor));
		Assert.Contains("SceneManager.LoadScene: 1", Engine.Log);
	}
}
