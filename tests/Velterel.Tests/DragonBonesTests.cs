/*
 * Builds a DragonBones armature from an inline skeleton and a coloured-mesh atlas, then runs the
 * shared WorldClock in fixed steps and checks where the mesh's local bounds sit and how often
 * OnComplete fires. Each test calls Build for fresh folders and engine state, and removes its
 * armature from the clock at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Factorys;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects;
using UnityEngine.StandIn;
using Xunit;

public class DragonBonesTests
{
	// Bone "arm" moves x 0 -> 10 over "move" (10 frames at 10 fps, linear); "wave" holds x 0; "pivot" holds pivot x 4.
	private const string Skeleton = @"{""name"":""S"",""frameRate"":10,""armature"":[{""name"":""A"",
		""bone"":[{""name"":""root""},{""name"":""arm"",""parent"":""root""}],
		""skin"":[{""slot"":[{""name"":""s"",""parent"":""arm"",""display"":[{""name"":""box""}]}]}],
		""animation"":[
		{""name"":""move"",""duration"":10,""fadeInTime"":0,""loop"":1,""timeline"":[{""name"":""arm"",""frame"":[
			{""duration"":10,""tweenEasing"":0,""transform"":{""x"":0}},{""duration"":0,""transform"":{""x"":10}}]}]},
		{""name"":""wave"",""duration"":10,""timeline"":[{""name"":""arm"",""frame"":[{""duration"":10}]}]},
		{""name"":""pivot"",""duration"":10,""timeline"":[{""name"":""arm"",""frame"":[{""duration"":10,""transform"":{""pX"":4}}]}]}]}]}";
	/// <summary>
	/// The single mesh "box" is a square from -1 to 1, so its bounds are 2 wide and their centre x
	/// equals the bone's x.
	/// </summary>
	private const string MeshAtlas = @"{""cm"":[{""name"":""box"",""n"":1,""s"":[{""l"":0,""c"":{""r"":255,""g"":0,""b"":0,""a"":255},
		""v"":[{""x"":-1,""y"":-1},{""x"":1,""y"":-1},{""x"":1,""y"":1},{""x"":-1,""y"":1}],""t"":[0,1,2,0,2,3]}]}]}";

	private static Armature Build()
	{
		// A folder per call keeps each test's atlas file apart from the others.
		string folder = Path.Combine(Path.GetTempPath(), "dragonbones-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(folder, "Anim"));
		File.WriteAllText(Path.Combine(folder, "Anim", "texture.json"), MeshAtlas);
		Engine.DataFolder = folder;
		Engine.ResourcesFolder = folder;
		Engine.Reset();
		var raw = (Dictionary<string, object>)Com.Norbenia.Utils.Json.Deserialize(new StringReader(Skeleton));
		var skeleton = ObjectDataParser.ParseSkeletonData(raw);
		var factory = new UnityFactory();
		factory.AddSkeletonData(skeleton, skeleton.Name);
		// "Anim/" is the subfolder that holds the texture.json written above.
		var armature = factory.BuildMeshedArmature("S", "A", "Anim/", string.Empty, 1f, false);
		WorldClock.Clock.Add(armature);
		return armature;
	}

	private static void Run(float seconds)
	{
		// The 0.001 margin absorbs float drift in t, so Run(0.5f) takes 25 steps of 0.02 s rather
		// than a 26th when t lands just under 0.5.
		for(float t = 0; t < seconds - 0.001f; t += 0.02f)
		{
			WorldClock.Clock.AdvanceTime(0.02f);
		}
	}

	[Fact]
	public void BuiltArmatureMovesItsMeshAlongKeyFramesAndReportsCompletion()
	{
		var armature = Build();
		int completions = 0;
		armature.Animation.GotoAndPlay("move");
		armature.Animation.OnComplete = () => completions++;

		Run(0.5f);
		// 0.5 s at 10 fps is frame 5 of the 10-frame linear tween, so x is 5, and the box is still
		// 2 wide.
		Assert.Equal(5f, armature.GetLocalBounds().center.x, 1);
		Assert.Equal(2f, armature.GetLocalBounds().size.x, 2);
		Assert.Equal(0, completions);

		// 1.1 s in all passes the 1 s animation, so it rests on its last key, x 10.
		Run(0.6f);
		Assert.Equal(10f, armature.GetLocalBounds().center.x, 2);
		Assert.Equal(1, completions);
		Assert.False(armature.Animation.IsPlaying);

		// The pivot moves the bone's mesh back by its x.
		armature.Animation.GotoAndPlay("pivot", 0);
		Run(0.1f);
		Assert.Equal(-4f, armature.GetLocalBounds().center.x, 2);
		WorldClock.Clock.Remove(armature);
	}

	[Fact]
	public void LoopsAreCountedAndANewAnimationCrossFadesOverItsFadeInTime()
	{
		var armature = Build();
		int completions = 0;
		armature.Animation.OnComplete = () => completions++;
		armature.Animation.GotoAndPlay("move", 0, -1, 2);

		// With 2 passes, the second is half done at 1.5 s (x 5); by 2.1 s both are over and
		// OnComplete fires once.
		Run(1.5f);
		Assert.Equal(5f, armature.GetLocalBounds().center.x, 1);
		Assert.False(armature.Animation.IsComplete);
		Run(0.6f);
		Assert.Equal(1, completions);

		// Half way through a 0.2 s fade the held x 10 and the new x 0 weigh half each.
		armature.Animation.GotoAndPlay("wave", 0.2f);
		// After 0.3 s the 0.2 s fade has ended, so only the new state remains in layer 0.
		Run(0.1f);
		Assert.Equal(5f, armature.GetLocalBounds().center.x, 1);
		Run(0.2f);
		Assert.Equal(0f, armature.GetLocalBounds().center.x, 2);
		Assert.Single(armature.Animation._animationLayer[0]);
		Assert.Equal(1, completions);
		WorldClock.Clock.Remove(armature);
	}

	[Fact]
	public void GoFirstFrameShowsTheFirstFrameAndStops()
	{
		var armature = Build();
		armature.Animation.GotoAndPlay("move");
		Run(0.5f);
		Assert.Equal(5f, armature.GetLocalBounds().center.x, 1);

		// GoFirstFrame applies frame 0 at once, and with playing stopped, further clock time
		// leaves x at 0.
		armature.GoFirstFrame("move");
		Assert.Equal(0f, armature.GetLocalBounds().center.x, 2);
		Assert.False(armature.Animation.IsPlaying);
		Run(0.5f);
		Assert.Equal(0f, armature.GetLocalBounds().center.x, 2);
		WorldClock.Clock.Remove(armature);
	}
}
