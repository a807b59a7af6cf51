/*
 * Turns a parsed JSON tree into SkeletonData. ParseSkeletonData reads the frame rate once and
 * passes it down to each armature and animation, which divide frame counts by it, so every
 * Duration and Position comes out in seconds. ParseArmatureData builds the bones, the slots of the
 * first skin sorted by z, and the animations. ParseAnimationData places frames end to end by
 * summing their durations. The Get helpers return defaults for missing keys, so among the keys the
 * parser reads, only the "name" entries must be present; each list element must be a dictionary,
 * or the foreach cast throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Com.Viperstudio.Geom;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects
{
	/// <summary>
	/// Reads skeleton data from the dictionaries a JSON parser gives. Layout:
	/// {name, frameRate, armature: [{name, bone: [{name, parent, transform}],
	/// skin: [{slot: [{name, parent, z, display: [{name, type, transform}]}]}],
	/// animation: [{name, duration, fadeInTime, scale, loop, tweenEasing,
	/// timeline: [{name, frame: [{duration, tweenEasing, displayIndex, transform}]}]}]}]}.
	/// A transform is {x, y, skX, skY, scX, scY, pX, pY} with skews in degrees. Durations count
	/// frames at frameRate (24 when missing); fadeInTime is in seconds.
	/// </summary>
	public static class ObjectDataParser
	{
		public static SkeletonData ParseSkeletonData(Dictionary<string, object> rawData)
		{
			SkeletonData skeletonData = new SkeletonData();
			skeletonData.Name = rawData["name"] as string;
			// A missing or null frameRate falls back to 24, so a 12-frame duration becomes 0.5
			// seconds.
			float frameRate = GetFloat(rawData, "frameRate", 24);
			// GetList gives an empty list for a missing or non-list entry, so a file with no
			// armatures yields an empty ArmatureDataList.
			foreach(Dictionary<string, object> armatureObject in GetList(rawData, "armature"))
			{
				skeletonData.ArmatureDataList.Add(ParseArmatureData(armatureObject, frameRate));
			}
			return skeletonData;
		}

		private static ArmatureData ParseArmatureData(Dictionary<string, object> armatureObject, float frameRate)
		{
			ArmatureData armatureData = new ArmatureData();
			armatureData.Name = armatureObject["name"] as string;

			foreach(Dictionary<string, object> boneObject in GetList(armatureObject, "bone"))
			{
				BoneData boneData = new BoneData();
				boneData.Name = boneObject["name"] as string;
				// Parent is null when the key is absent or its value is not a string.
				boneData.Parent = GetString(boneObject, "parent");
				boneData.Transform = ParseTransform(boneObject);
				armatureData.BoneDataList.Add(boneData);
			}

			// Only the first skin is used.
			List<object> skins = GetList(armatureObject, "skin");
			// With no skin entry the armature gets no slots, but its bones and animations are
			// still read.
			if(skins.Count > 0)
			{
				foreach(Dictionary<string, object> slotObject in GetList((Dictionary<string, object>)skins[0], "slot"))
				{
					armatureData.SlotDataList.Add(ParseSlotData(slotObject));
				}
			}
			// OrderBy is stable: slots with equal z keep their file order.
			armatureData.SlotDataList = armatureData.SlotDataList.OrderBy(slot => slot.ZOrder).ToList();

			foreach(Dictionary<string, object> animationObject in GetList(armatureObject, "animation"))
			{
				armatureData.AnimationDataList.Add(ParseAnimationData(animationObject, frameRate));
			}
			return armatureData;
		}

		private static SlotData ParseSlotData(Dictionary<string, object> slotObject)
		{
			SlotData slotData = new SlotData();
			slotData.Name = slotObject["name"] as string;
			slotData.Parent = GetString(slotObject, "parent");
			// z defaults to 0 and is the key for the sort below.
			slotData.ZOrder = GetFloat(slotObject, "z", 0);
			foreach(Dictionary<string, object> displayObject in GetList(slotObject, "display"))
			{
				DisplayData displayData = new DisplayData();
				displayData.Name = displayObject["name"] as string;
				// A display without a type string is treated as an image.
				displayData.Type = GetString(displayObject, "type") ?? DisplayData.IMAGE;
				displayData.Transform = ParseTransform(displayObject);
				slotData.DisplayDataList.Add(displayData);
			}
			return slotData;
		}

		private static AnimationData ParseAnimationData(Dictionary<string, object> animationObject, float frameRate)
		{
			AnimationData animationData = new AnimationData();
			animationData.Name = animationObject["name"] as string;
			// duration is in frames, so 48 at 24 fps gives 2 seconds.
			animationData.Duration = GetFloat(animationObject, "duration", 0) / frameRate;
			// fadeInTime is not divided by the frame rate and is -1 when absent.
			animationData.FadeInTime = GetFloat(animationObject, "fadeInTime", -1);
			animationData.Scale = GetFloat(animationObject, "scale", 1);
			// loop is read as a float and truncated, so 2.9 becomes 2.
			animationData.Loop = (int)GetFloat(animationObject, "loop", 0);
			// The animation-wide easing, NaN when absent; frames without their own tweenEasing key
			// inherit it.
			float tweenEasing = GetFloat(animationObject, "tweenEasing", Single.NaN);

			foreach(Dictionary<string, object> timelineObject in GetList(animationObject, "timeline"))
			{
				TransformTimeline timeline = new TransformTimeline();
				timeline.Name = timelineObject["name"] as string;
				// Running start time in seconds: at 24 fps, frames of 6 and 12 frames start at 0
				// and 0.25, and a third would start at 0.75.
				float position = 0;
				foreach(Dictionary<string, object> frameObject in GetList(timelineObject, "frame"))
				{
					TransformFrame frame = new TransformFrame();
					frame.Position = position;
					frame.Duration = GetFloat(frameObject, "duration", 0) / frameRate;
					// A frame whose tweenEasing key holds null still overrides the animation
					// value, because GetFloat turns null into NaN.
					frame.TweenEasing = frameObject.ContainsKey("tweenEasing") ? GetFloat(frameObject, "tweenEasing", Single.NaN) : tweenEasing;
					frame.DisplayIndex = (int)GetFloat(frameObject, "displayIndex", 0);
					frame.Transform = ParseTransform(frameObject);
					// The pivot is read from the same transform entry separately, since
					// DBTransform has no pivot field; a missing entry gives (0, 0).
					Dictionary<string, object> transformObject = GetDictionary(frameObject, "transform");
					frame.Pivot = new Point(GetFloat(transformObject, "pX", 0), GetFloat(transformObject, "pY", 0));
					timeline.Frames.Add(frame);
					position += frame.Duration;
				}
				animationData.Timelines[timeline.Name] = timeline;
			}
			return animationData;
		}

		/// <summary>
		/// Reads the owner's "transform" entry; a missing entry or value gives the identity.
		/// </summary>
		private static DBTransform ParseTransform(Dictionary<string, object> owner)
		{
			Dictionary<string, object> transformObject = GetDictionary(owner, "transform");
			DBTransform transform = new DBTransform();
			transform.X = GetFloat(transformObject, "x", 0);
			transform.Y = GetFloat(transformObject, "y", 0);
			// Degrees to radians, so skX 90 gives about 1.5708.
			transform.SkewX = GetFloat(transformObject, "skX", 0) * (float)Math.PI / 180;
			transform.SkewY = GetFloat(transformObject, "skY", 0) * (float)Math.PI / 180;
			// Scales default to 1, not 0, so an absent entry leaves the size unchanged.
			transform.ScaleX = GetFloat(transformObject, "scX", 1);
			transform.ScaleY = GetFloat(transformObject, "scY", 1);
			return transform;
		}

		private static float GetFloat(Dictionary<string, object> data, string key, float defaultValue)
		{
			object value;
			// A null dictionary, a missing key or a null value gives the default. Other values go
			// through Convert with the invariant culture, so a numeric string such as "1.5" also
			// parses, with a decimal point whatever the device locale.
			if(data == null || !data.TryGetValue(key, out value) || value == null)
			{
				return defaultValue;
			}
			return Convert.ToSingle(value, CultureInfo.InvariantCulture);
		}

		private static string GetString(Dictionary<string, object> data, string key)
		{
			object value;
			// Unlike GetFloat, this does not accept a null dictionary; a value that is not a
			// string gives null.
			return data.TryGetValue(key, out value) ? value as string : null;
		}

		private static Dictionary<string, object> GetDictionary(Dictionary<string, object> data, string key)
		{
			object value;
			// A value of another type gives null, which GetFloat then treats as "use every
			// default".
			return data.TryGetValue(key, out value) ? value as Dictionary<string, object> : null;
		}

		private static List<object> GetList(Dictionary<string, object> data, string key)
		{
			object value;
			// A fresh empty list for a missing or non-list value lets callers loop without null
			// checks.
			return data.TryGetValue(key, out value) && value is List<object> ? (List<object>)value : new List<object>();
		}
	}
}
