/*
 * Holds fixed per-robot tables of named armature slots and their color pairs, which are built on
 * the first lookup and kept for the rest of the process. SpecificSlot serves three lists per robot
 * key (normal, fluo and disabled). ColoringSlot serves one list per key, and each of its entries
 * wraps a SpecificSlot with a normal color and a fluo color. Each nested class keeps its own
 * static dictionaries and its own init flag, so querying one class never fills the other's tables.
 * An unknown key yields a new empty list, while a known key yields the stored list itself, so a
 * caller that edits a returned list changes what every later call sees.
 */
using System.Collections.Generic;
using Velterel.Constants;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.RobotsConstants
{
	public static class RobotsValues
	{
		/// <summary>
		/// Lists the four robot names from BoneAnimations.Names in order 1 to 4. The tables below
		/// are keyed by the string literals "Robot1" to "Robot4" instead, so a name from this array
		/// only finds a table if the constant holds that exact text.
		/// </summary>
		public static string[] RobotsNames = new string[]
		{ 
			BoneAnimations.Names.Robot1,
			BoneAnimations.Names.Robot2,
			BoneAnimations.Names.Robot3,
			BoneAnimations.Names.Robot4
		};

		/// <summary>
		/// Identifies one slot by the name of the armature that holds it, the slot name, an index
		/// and an optional root armature name. The static side of the class keeps the per-robot
		/// slot lists that the three Get methods return.
		/// </summary>
		public class SpecificSlot
		{
			/// <summary>
			/// Maps a robot key to the slots of its normal list. The Init methods fill it once, and
			/// the lookups hand out these stored lists directly.
			/// </summary>
			private static Dictionary<string, List<SpecificSlot>> _specificSlotsByNameNormal = new Dictionary<string, List<SpecificSlot>>();
			/// <summary>
			/// Maps a robot key to the slots of its fluo list, filled and served in the same way as
			/// the normal list.
			/// </summary>
			private static Dictionary<string, List<SpecificSlot>> _specificSlotsByNameFluo = new Dictionary<string, List<SpecificSlot>>();
			/// <summary>
			/// Maps a robot key to the slots of its disabled list. All four keys get an entry, even
			/// when the list is empty.
			/// </summary>
			private static Dictionary<string, List<SpecificSlot>> _specificSlotsByNameDisabled = new Dictionary<string, List<SpecificSlot>>();

			/// <summary>
			/// Set only after all four InitForRobot calls return. If one of them throws partway,
			/// the flag stays false, and the next lookup reruns the calls; Dictionary.Add then
			/// throws on the keys that were already added.
			/// </summary>
			private static bool _isInited = false;

			/// <summary>
			/// Index defaults to 0 and slotRootName to "". Every call in this file leaves Index at
			/// 0, and only some Robot4 coloring entries pass a root name.
			/// </summary>
			public SpecificSlot( string slotWithChildArmatureName, string slotName, int index = 0, string slotRootName = "" )
			{
				this.SlotWithChildArmatureName = slotWithChildArmatureName;
				this.SlotName = slotName;
				this.Index = index;
				this.SlotRootName = slotRootName;
			}

			/// <summary>
			/// The setters are private, so an instance does not change after construction. Entries
			/// with equal fields are still separate objects, because the class does not override
			/// equality.
			/// </summary>
			public string SlotWithChildArmatureName { get; private set; }
			public string SlotName { get; private set; }
			public int Index { get; private set; }
			public string SlotRootName { get; private set; }

			/// <summary>
			/// Fills the tables on first use, then returns the normal list for the key. Example:
			/// "Robot2" returns the five-entry list built in InitForRobot2, and "Robot9" returns a
			/// fresh empty list.
			/// </summary>
			public static List<SpecificSlot> GetNormalSpecificSlotsFor( string armatureName )
			{
				InitIfNotYet();

				// ContainsKey followed by the indexer looks the key up twice. A null armatureName
				// makes ContainsKey throw ArgumentNullException, and no empty list is returned in
				// that case.
				return ( _specificSlotsByNameNormal.ContainsKey( armatureName ) ) ? _specificSlotsByNameNormal[ armatureName ] : new List<SpecificSlot>();
			}

			/// <summary>
			/// Same pattern as the normal lookup, but reads the fluo table. Robot2 and Robot3 each
			/// have one fluo entry here.
			/// </summary>
			public static List<SpecificSlot> GetFluoSpecificSlotsFor( string armatureName )
			{
				InitIfNotYet();
				
				return ( _specificSlotsByNameFluo.ContainsKey( armatureName ) ) ? _specificSlotsByNameFluo[ armatureName ] : new List<SpecificSlot>();
			}

			/// <summary>
			/// Reads the disabled table. Only Robot1 has entries, and the other keys return their
			/// stored empty list rather than a new one.
			/// </summary>
			public static List<SpecificSlot> GetDisabledSpecificSlotsFor( string armatureName )
			{
				InitIfNotYet();

				return ( _specificSlotsByNameDisabled.ContainsKey( armatureName ) ) ? _specificSlotsByNameDisabled[ armatureName ] : new List<SpecificSlot>();
			}

			/// <summary>
			/// Runs the four per-robot fills in a fixed order, and only when the flag is false.
			/// Each fill adds its own key to all three dictionaries.
			/// </summary>
			private static void InitIfNotYet()
			{
				if ( !_isInited ) {
					InitForRobot1();
					InitForRobot2();
					InitForRobot3();
					InitForRobot4();

					_isInited = true;
				}
			}

			/// <summary>
			/// Builds the three Robot1 lists: six normal slots, four fluo slots and four disabled
			/// slots.
			/// </summary>
			private static void InitForRobot1()
			{
				List<SpecificSlot> specificSlots = new List<SpecificSlot>();
				// The string keys are compared exactly, including spaces and non-Latin letters, so
				// any name must match the armature data character for character.
				specificSlots.Add( new SpecificSlot( "Слой 3", "Слой 1" ) );
				specificSlots.Add( new SpecificSlot( "glasses", "Base" ) );

				// The normal list pairs R1_arm_0 with arm_shine_right and R1_arm with
				// arm_shine_left.
				specificSlots.Add( new SpecificSlot( "R1_arm_0", "arm_shine_right" ) );
				specificSlots.Add( new SpecificSlot( "R1_arm", "arm_shine_left" ) );

				specificSlots.Add( new SpecificSlot( "R1_head", "Слой 2" ) );
				// An empty armature name is stored as is. Here only the slot name tells this entry
				// apart.
				specificSlots.Add( new SpecificSlot( "", "R1_shadow" ) );

				_specificSlotsByNameNormal.Add( "Robot1", specificSlots );


				// The first two fluo entries share the slot name "Fluo" and differ only by
				// armature name.
				List<SpecificSlot> specificSlotsFluo = new List<SpecificSlot>();
				specificSlotsFluo.Add( new SpecificSlot( "Слой 3", "Fluo" ) );
				specificSlotsFluo.Add( new SpecificSlot( "glasses", "Fluo" ) );

				// Uses the same armature and side pairing as the normal arm entries, with the fluo
				// shine slots.
				specificSlotsFluo.Add( new SpecificSlot( "R1_arm_0", "arm_shine_fluo_right" ) );
				specificSlotsFluo.Add( new SpecificSlot( "R1_arm", "arm_shine_fluo_left" ) );

				_specificSlotsByNameFluo.Add( "Robot1", specificSlotsFluo );


				// The disabled list crosses the sides used above. R1_arm_0 gets the left shine
				// slots, normal and fluo, and R1_arm gets the right ones.
				List<SpecificSlot> specificSlotsDisabled = new List<SpecificSlot>();
				specificSlotsDisabled.Add( new SpecificSlot( "R1_arm_0", "arm_shine_left" ) );
				specificSlotsDisabled.Add( new SpecificSlot( "R1_arm_0", "arm_shine_fluo_left" ) );

				specificSlotsDisabled.Add( new SpecificSlot( "R1_arm", "arm_shine_right" ) );
				specificSlotsDisabled.Add( new SpecificSlot( "R1_arm", "arm_shine_fluo_right" ) );

				// Registering under an existing key would throw, so each key must be added exactly
				// once across the four fills.
				_specificSlotsByNameDisabled.Add( "Robot1", specificSlotsDisabled );
			}

			/// <summary>
			/// The Robot2 key is filled with slots whose armature names start with R3_. The names
			/// are plain strings and nothing here checks them against the robot.
			/// </summary>
			private static void InitForRobot2()
			{
				List<SpecificSlot> specificSlots = new List<SpecificSlot>();
				specificSlots.Add( new SpecificSlot( "R3_body", "screw_0" ) );
				specificSlots.Add( new SpecificSlot( "R3_body", "screw" ) );

				specificSlots.Add( new SpecificSlot( "R3_head", "head_shine" ) );
				specificSlots.Add( new SpecificSlot( "R3_head", "head_shadow" ) );

				// Like the empty-armature entry for Robot1, this one is found by slot name alone.
				specificSlots.Add( new SpecificSlot( "", "Слой 5" ) );

				_specificSlotsByNameNormal.Add( "Robot2", specificSlots );


				List<SpecificSlot> specificSlotsFluo = new List<SpecificSlot>();
				specificSlotsFluo.Add( new SpecificSlot( "R3_head", "head_shine_fluo" ) );

				_specificSlotsByNameFluo.Add( "Robot2", specificSlotsFluo );


				// An empty list is still registered, so the disabled lookup for Robot2 finds the
				// key and returns this stored list.
				List<SpecificSlot> specificSlotsDisabled = new List<SpecificSlot>();


				_specificSlotsByNameDisabled.Add( "Robot2", specificSlotsDisabled );
			}

			/// <summary>
			/// Robot3 has three normal slots, all but one under the same armature, plus one fluo
			/// slot.
			/// </summary>
			private static void InitForRobot3()
			{
				List<SpecificSlot> specificSlots = new List<SpecificSlot>();
				specificSlots.Add( new SpecificSlot( "Слой 1", "shine_head" ) );
				specificSlots.Add( new SpecificSlot( "Слой 1", "shadow_body" ) );

				specificSlots.Add( new SpecificSlot( "", "Слой 4" ) );

				_specificSlotsByNameNormal.Add( "Robot3", specificSlots );


				List<SpecificSlot> specificSlotsFluo = new List<SpecificSlot>();
				// The fluo entry reuses the armature of the normal entries and names the slot
				// "Fluo", as Robot1 and Robot4 do.
				specificSlotsFluo.Add( new SpecificSlot( "Слой 1", "Fluo" ) );

				_specificSlotsByNameFluo.Add( "Robot3", specificSlotsFluo );


				// Registered empty, like Robot2, so the disabled key always exists for Robot3.
				List<SpecificSlot> specificSlotsDisabled = new List<SpecificSlot>();

				_specificSlotsByNameDisabled.Add( "Robot3", specificSlotsDisabled );
			}

			/// <summary>
			/// Robot4 has six normal and five fluo slots. Each of the first five normal entries has
			/// a fluo counterpart under the same armature.
			/// </summary>
			private static void InitForRobot4()
			{
				List<SpecificSlot> specificSlots = new List<SpecificSlot>();
				// Two armatures both hold a slot with the same name; the pair is told apart only
				// by armature name.
				specificSlots.Add( new SpecificSlot( "R4_shine1", "Слой 1" ) );
				specificSlots.Add( new SpecificSlot( "R4_shine2", "Слой 1" ) );

				specificSlots.Add( new SpecificSlot( "Слой 3", "mouth" ) );
				// The two eye armatures share a slot name, so one slot name covers both eyes.
				specificSlots.Add( new SpecificSlot( "R4_eye", "shine_eye" ) );
				specificSlots.Add( new SpecificSlot( "R4_eye_0", "shine_eye" ) );

				specificSlots.Add( new SpecificSlot( "", "R4_shadow" ) );

				_specificSlotsByNameNormal.Add( "Robot4", specificSlots );


				List<SpecificSlot> specificSlotsFluo = new List<SpecificSlot>();
				// The fluo list repeats the armature names of the first five normal entries, with
				// "Fluo" or the eye's fluo slot in place of the normal slot.
				specificSlotsFluo.Add( new SpecificSlot( "R4_shine1", "Fluo" ) );
				specificSlotsFluo.Add( new SpecificSlot( "R4_shine2", "Fluo" ) );

				specificSlotsFluo.Add( new SpecificSlot( "Слой 3", "Fluo" ) );
				specificSlotsFluo.Add( new SpecificSlot( "R4_eye", "shine_eye_fluo" ) );
				specificSlotsFluo.Add( new SpecificSlot( "R4_eye_0", "shine_eye_fluo" ) );

				_specificSlotsByNameFluo.Add( "Robot4", specificSlotsFluo );


				// Empty, but registered so the key is present in all three dictionaries.
				List<SpecificSlot> specificSlotsDisabled = new List<SpecificSlot>();

				_specificSlotsByNameDisabled.Add( "Robot4", specificSlotsDisabled );
			}
		}

		/// <summary>
		/// Pairs one SpecificSlot with a normal color and a fluo color. Its static side keeps one
		/// list of these per robot key, filled lazily apart from SpecificSlot's tables.
		/// </summary>
		public class ColoringSlot
		{
			/// <summary>
			/// The only table of this class, keyed by robot name and filled once by the four Init
			/// methods.
			/// </summary>
			private static Dictionary<string, List<ColoringSlot>> _coloringSlotsByName = new Dictionary<string, List<ColoringSlot>>();

			/// <summary>
			/// A flag separate from SpecificSlot's. Building SpecificSlot instances through the
			/// constructor below never triggers SpecificSlot's own table fill.
			/// </summary>
			private static bool _isInited = false;

			/// <summary>
			/// The color parameters are UnityEngine.Color, so the Color32 values passed below go
			/// through Unity's implicit conversion, which divides each byte by 255.
			/// </summary>
			public ColoringSlot( SpecificSlot specificSlot, Color colorNormal, Color colorFluo )
			{
				this.SpecificSlot = specificSlot;
				this.ColorNormal = colorNormal;
				this.ColorFluo = colorFluo;
			}

			/// <summary>
			/// The wrapped slot is a new instance created in the entry itself, not one taken from
			/// the SpecificSlot tables.
			/// </summary>
			public SpecificSlot SpecificSlot { get; private set; }
			public Color ColorNormal { get; private set; }
			public Color ColorFluo { get; private set; }

			/// <summary>
			/// Fills the table on first call, then returns the stored list for the key, or a new
			/// empty list when the key is absent. A null key throws from ContainsKey.
			/// </summary>
			public static List<ColoringSlot> GetColoringSlotsFor( string armatureName )
			{
				InitIfNotYet();

				return ( _coloringSlotsByName.ContainsKey( armatureName ) ) ? _coloringSlotsByName[ armatureName ] : new List<ColoringSlot>();
			}

			/// <summary>
			/// Uses the same order and flag rule as SpecificSlot: if a fill throws before the flag
			/// is set, a retry hits Dictionary.Add on a key that already exists.
			/// </summary>
			private static void InitIfNotYet()
			{
				if ( !_isInited ) {
					InitForRobot1();
					InitForRobot2();
					InitForRobot3();
					InitForRobot4();

					_isInited = true;
				}
			}

			/// <summary>
			/// Every Robot1 color is a Color32 literal with alpha 255. For example, (140, 99, 133,
			/// 255) becomes a Color of about (0.549, 0.388, 0.522, 1.0) after conversion.
			/// </summary>
			private static void InitForRobot1()
			{
				List<ColoringSlot> coloringSlots = new List<ColoringSlot>();

				// The three R1_hand_0 entries and the three R1_hand entries below have the same
				// slot names and the same colors, so the two armatures are colored alike.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_hand_0", "elbow" ),
					new Color32( 140, 99, 133, 255 ),
					new Color32( 100, 94, 255, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_hand_0", "R1_hand_part" ),
					new Color32( 140, 99, 133, 255 ),
					new Color32( 255, 99, 152, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_hand_0", "R1_arm_part" ),
					new Color32( 248, 250, 245, 255 ),
					new Color32( 153, 255, 207, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_hand", "elbow" ),
					new Color32( 140, 99, 133, 255 ),
					new Color32( 100, 94, 255, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_hand", "R1_hand_part" ),
					new Color32( 140, 99, 133, 255 ),
					new Color32( 255, 99, 152, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_hand", "R1_arm_part" ),
					new Color32( 248, 250, 245, 255 ),
					new Color32( 153, 255, 207, 255 ) ) );

				// For this entry, the fluo color is the same Color32 that the elbow slots use in
				// fluo.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "glasses", "Слой 1" ),
					new Color32( 55, 171, 208, 255 ),
					new Color32( 100, 94, 255, 255 ) ) );

				// Two slots in R1_head get different normal colors. Only "Слой 1" shares its color
				// pair with the light parts of the hands, legs and body.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_head", "Слой 2" ),
					new Color32( 225, 227, 222, 255 ),
					new Color32( 255, 255, 255, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_head", "Слой 1" ),
					new Color32( 248, 250, 245, 255 ),
					new Color32( 153, 255, 207, 255 ) ) );

				// R1_body's second slot has its own pair, which none of the other Robot1 slots
				// use.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_body", "Слой 1" ),
					new Color32( 248, 250, 245, 255 ),
					new Color32( 153, 255, 207, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_body", "Слой 2" ),
					new Color32( 37, 71, 99, 255 ),
					new Color32( 0, 0, 62, 255 ) ) );

				// The R1_leg_0 and R1_leg triples repeat the same slot names and colors, in the
				// same way as the hand triples.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_leg_0", "foot" ),
					new Color32( 140, 99, 133, 255 ),
					new Color32( 255, 99, 152, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_leg_0", "knee" ),
					new Color32( 140, 99, 133, 255 ),
					new Color32( 100, 94, 255, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_leg_0", "leg_in" ),
					new Color32( 248, 250, 245, 255 ),
					new Color32( 153, 255, 207, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_leg", "foot" ),
					new Color32( 140, 99, 133, 255 ),
					new Color32( 255, 99, 152, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_leg", "knee" ),
					new Color32( 140, 99, 133, 255 ),
					new Color32( 100, 94, 255, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_leg", "leg_in" ),
					new Color32( 248, 250, 245, 255 ),
					new Color32( 153, 255, 207, 255 ) ) );

				// The two arm armatures get two slots each, again with matching colors across the
				// pair.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_arm_0", "shoulder" ),
					new Color32( 140, 99, 133, 255 ),
					new Color32( 255, 99, 152, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_arm_0", "arm_in" ),
					new Color32( 248, 250, 245, 255 ),
					new Color32( 153, 255, 207, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_arm", "shoulder" ),
					new Color32( 140, 99, 133, 255 ),
					new Color32( 255, 99, 152, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R1_arm", "arm_in" ),
					new Color32( 248, 250, 245, 255 ),
					new Color32( 153, 255, 207, 255 ) ) );

				// Adds 22 Robot1 entries under one key. A second call to this method would throw
				// on the duplicate key.
				_coloringSlotsByName.Add( "Robot1", coloringSlots );
			}

			/// <summary>
			/// Robot2 mixes Color32 literals with six-character strings passed to
			/// ColorUtil.FromHex. Its entries use armature names with R2_ and R3_ prefixes, as they
			/// stand.
			/// </summary>
			private static void InitForRobot2()
			{
				List<ColoringSlot> coloringSlots = new List<ColoringSlot>();

				// The two foot armatures get the same base and foot colors.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R2_foot_0", "base" ),
					new Color32( 47, 140, 173, 255 ),
					new Color32( 100, 38, 209, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R2_foot_0", "foot" ),
					new Color32( 55, 171, 208, 255 ),
					new Color32( 174, 0, 175, 255 ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R2_foot", "base" ),
					new Color32( 47, 140, 173, 255 ),
					new Color32( 100, 38, 209, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R2_foot", "foot" ),
					new Color32( 55, 171, 208, 255 ),
					new Color32( 174, 0, 175, 255 ) ) );

				// Entries with an empty armature name are identified only by slot name, and here
				// the two smile slots share one color pair.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "",  "smile_0" ),
					new Color32( 37, 71, 99, 255 ),
					new Color32( 100, 0, 159, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "",  "smile" ),
					new Color32( 37, 71, 99, 255 ),
					new Color32( 100, 0, 159, 255 ) ) );

				// The eye slots share their normal color with the smile slots above but have a
				// different fluo color.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R2_eye_0" ),
					new Color32( 37, 71, 99, 255 ),
					new Color32( 255, 41, 153, 255 ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R2_eye" ),
					new Color32( 37, 71, 99, 255 ),
					new Color32( 255, 41, 153, 255 ) ) );

				// The same pair of hex strings is used for screen slots in Robot3 and Robot4, so
				// all three screens get matching colors.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R3_body", "screen" ),
					ColorUtil.FromHex( "254763" ),
					ColorUtil.FromHex( "00003e" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R3_body", "body" ),
					ColorUtil.FromHex( "37abd0" ),
					ColorUtil.FromHex( "ae00af" ) ) );

				// Both colors are the same string, so for this slot and screw_0 below, the normal
				// entry and the fluo entry hold the same value.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R3_body", "screw" ),
					ColorUtil.FromHex( "5dbadb" ),
					ColorUtil.FromHex( "5dbadb" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R3_body", "screw_0" ),
					ColorUtil.FromHex( "5dbadb" ),
					ColorUtil.FromHex( "5dbadb" ) ) );

				// Each hand armature gets two layer slots, and each arm armature gets elbow and
				// arm slots. The "_0" and plain versions repeat the same strings.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R3_hand_0", "Слой 2" ),
					ColorUtil.FromHex( "5dbadb" ),
					ColorUtil.FromHex( "6500a0" ) ) );
					
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R3_hand_0", "Слой 1" ),
					ColorUtil.FromHex( "37abd0" ),
					ColorUtil.FromHex( "ae00af" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R3_arm_0", "elbow" ),
					ColorUtil.FromHex( "2f8cad" ),
					ColorUtil.FromHex( "6500a0" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R3_arm_0", "arm" ),
					ColorUtil.FromHex( "2f8cad" ),
					ColorUtil.FromHex( "6426d1" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R3_hand", "Слой 2" ),
					ColorUtil.FromHex( "5dbadb" ),
					ColorUtil.FromHex( "6500a0" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R3_hand", "Слой 1" ),
					ColorUtil.FromHex( "37abd0" ),
					ColorUtil.FromHex( "ae00af" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R3_arm", "elbow" ),
					ColorUtil.FromHex( "2f8cad" ),
					ColorUtil.FromHex( "6500a0" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R3_arm", "arm" ),
					ColorUtil.FromHex( "2f8cad" ),
					ColorUtil.FromHex( "6426d1" ) ) );

				// The head slot shares its pair with the body and the hand's "Слой 1", and the
				// three lump slots share a pair of their own.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R3_head", "head" ),
					ColorUtil.FromHex( "37abd0" ),
					ColorUtil.FromHex( "ae00af" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R3_head", "lump" ),
					ColorUtil.FromHex( "2b8aa6" ),
					ColorUtil.FromHex( "ff2b99" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R3_head", "lump_0" ),
					ColorUtil.FromHex( "2b8aa6" ),
					ColorUtil.FromHex( "ff2b99" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R3_head", "lump_1" ),
					ColorUtil.FromHex( "2b8aa6" ),
					ColorUtil.FromHex( "ff2b99" ) ) );

				// Both ear slots sit under one "ears" armature and get identical colors.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "ears", "R2_ear_0" ),
					ColorUtil.FromHex( "fa8559" ),
					ColorUtil.FromHex( "d12a9c" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "ears", "R2_ear" ),
					ColorUtil.FromHex( "fa8559" ),
					ColorUtil.FromHex( "d12a9c" ) ) );

				// Slots without an armature name. All three take the same pair as the arm slots
				// above.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "neck" ),
					ColorUtil.FromHex( "2f8cad" ),
					ColorUtil.FromHex( "6426d1" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R3_leg_0" ),
					ColorUtil.FromHex( "2f8cad" ),
					ColorUtil.FromHex( "6426d1" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R3_leg" ),
					ColorUtil.FromHex( "2f8cad" ),
					ColorUtil.FromHex( "6426d1" ) ) );

				// Registers 27 Robot2 entries.
				_coloringSlotsByName.Add( "Robot2", coloringSlots );
			}

			/// <summary>
			/// Robot3 uses only ColorUtil.FromHex. Most of its slots are named without an armature
			/// and share one color pair.
			/// </summary>
			private static void InitForRobot3()
			{
				List<ColoringSlot> coloringSlots = new List<ColoringSlot>();

				// The two button armatures and the "plus" armature each get an inner slot and a
				// layer slot. The same two color pairs are used across all three.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "robot3_button_0", "button_in" ),
					ColorUtil.FromHex( "f7642e" ),
					ColorUtil.FromHex( "ff2b99" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "robot3_button_0", "Слой 1" ),
					ColorUtil.FromHex( "f4cc14" ),
					ColorUtil.FromHex( "ff6297" ) ) );
					
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "robot3_button", "button_in" ),
					ColorUtil.FromHex( "f7642e" ),
					ColorUtil.FromHex( "ff2b99" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "robot3_button", "Слой 1" ),
					ColorUtil.FromHex( "f4cc14" ),
					ColorUtil.FromHex( "ff6297" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "plus", "Слой 2" ),
					ColorUtil.FromHex( "f7642e" ),
					ColorUtil.FromHex( "ff2b99" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "plus", "Слой 1" ),
					ColorUtil.FromHex( "f4cc14" ),
					ColorUtil.FromHex( "ff6297" ) ) );

				// Under armature "Слой 1", the screen slot uses the shared screen pair, and "Слой
				// 6" gets a pair of its own.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 1", "screen" ),
					ColorUtil.FromHex( "254763" ),
					ColorUtil.FromHex( "00003e" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 1", "Слой 6" ),
					ColorUtil.FromHex( "fee101" ),
					ColorUtil.FromHex( "645eff" ) ) );

				// A run of finger, hand, leg and foot slots, all without an armature name, that
				// share one normal color and one fluo color.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R3_finger_2" ),
					ColorUtil.FromHex( "f7642e" ),
					ColorUtil.FromHex( "260dff" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R3_finger_1" ),
					ColorUtil.FromHex( "f7642e" ),
					ColorUtil.FromHex( "260dff" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R3_finger_0" ),
					ColorUtil.FromHex( "f7642e" ),
					ColorUtil.FromHex( "260dff" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R3_finger" ),
					ColorUtil.FromHex( "f7642e" ),
					ColorUtil.FromHex( "260dff" ) ) );
					
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R3_hand_0" ),
					ColorUtil.FromHex( "f7642e" ),
					ColorUtil.FromHex( "260dff" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R3_hand" ),
					ColorUtil.FromHex( "f7642e" ),
					ColorUtil.FromHex( "260dff" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R3_leg_2" ),
					ColorUtil.FromHex( "f7642e" ),
					ColorUtil.FromHex( "260dff" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R3_leg_1" ),
					ColorUtil.FromHex( "f7642e" ),
					ColorUtil.FromHex( "260dff" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R3_leg_0" ),
					ColorUtil.FromHex( "f7642e" ),
					ColorUtil.FromHex( "260dff" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R3_leg" ),
					ColorUtil.FromHex( "f7642e" ),
					ColorUtil.FromHex( "260dff" ) ) );

				// Same pair as the run above, for a layer slot named without an armature.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "Слой 5" ),
					ColorUtil.FromHex( "f7642e" ),
					ColorUtil.FromHex( "260dff" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R3_foot" ),
					ColorUtil.FromHex( "f7642e" ),
					ColorUtil.FromHex( "260dff" ) ) );

				// Registers 23 Robot3 entries.
				_coloringSlotsByName.Add( "Robot3", coloringSlots );
			}

			/// <summary>
			/// Robot4 builds the largest list. Three leg groups repeat the same 13 step-style
			/// slots, followed by 5 top-leg slots in each group.
			/// </summary>
			private static void InitForRobot4()
			{
				List<ColoringSlot> coloringSlots = new List<ColoringSlot>();

				// The body armature holds the screen slot (with the shared screen pair) and three
				// slots that use two other pairs.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_body", "screen" ),
					ColorUtil.FromHex( "254763" ),
					ColorUtil.FromHex( "00003e" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_body", "body" ),
					ColorUtil.FromHex( "8c6385" ),
					ColorUtil.FromHex( "ff2b99" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_body", "shoulders_line" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_body", "neck" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
					
				// Head, eyebrow, hand, arm and shoulder slots are named without an armature. Each
				// left and right pair has matching strings.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R4_head" ),
					ColorUtil.FromHex( "8c6385" ),
					ColorUtil.FromHex( "ff2b99" ) ) );

				// Both eye armatures hold a cheek slot and an eye slot with the same colors, so
				// the two eyes match.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_eye", "cheek" ),
					ColorUtil.FromHex( "8c6385" ),
					ColorUtil.FromHex( "ff2b99" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_eye", "eye" ),
					ColorUtil.FromHex( "254763" ),
					ColorUtil.FromHex( "260dff" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_eye_0", "cheek" ),
					ColorUtil.FromHex( "8c6385" ),
					ColorUtil.FromHex( "ff2b99" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_eye_0", "eye" ),
					ColorUtil.FromHex( "254763" ),
					ColorUtil.FromHex( "260dff" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R4_eyebrow" ),
					ColorUtil.FromHex( "8c6385" ),
					ColorUtil.FromHex( "d12a9c" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R4_eyebrow_0" ),
					ColorUtil.FromHex( "8c6385" ),
					ColorUtil.FromHex( "d12a9c" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R4_hand" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R4_hand_0" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R4_arm" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R4_arm_0" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );

				// Each elbow armature has a screw slot and an elbow slot, and the "_0" armature
				// repeats the same strings.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_elbow", "screw" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_elbow", "elbow" ),
					ColorUtil.FromHex( "8a6285" ),
					ColorUtil.FromHex( "ff2c9b" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_elbow_0", "screw" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_elbow_0", "elbow" ),
					ColorUtil.FromHex( "8a6285" ),
					ColorUtil.FromHex( "ff2c9b" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R4_shoulder" ),
					ColorUtil.FromHex( "8c6385" ),
					ColorUtil.FromHex( "ff2b99" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "", "R4_shoulder_0" ),
					ColorUtil.FromHex( "8c6385" ),
					ColorUtil.FromHex( "ff2b99" ) ) );

				// First leg group: 13 slots under R4_leg5, all with one color pair. The first slot
				// name differs from the "Слой 2" group, which starts with "Слой 5" instead.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg5", "R4_leg2" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg5", "step2_1" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg5", "step2_0" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg5", "step2" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg5", "step_7" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg5", "step_6" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg5", "step_5" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg5", "step_4" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg5", "step_3" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg5", "step_2" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg5", "step_1" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg5", "step_0" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg5", "step" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
					
				// The top-leg slots pass root name "R4_leg5". The later R4_leg3 group has the same
				// armature and slot names, so without the root name the two groups would hold
				// identical fields.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_top_leg", "circle_2", 0, "R4_leg5" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "d12a9c" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_top_leg", "circle_1", 0, "R4_leg5" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "d12a9c" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_top_leg", "circle_0", 0, "R4_leg5" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "d12a9c" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_top_leg", "circle", 0, "R4_leg5" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "d12a9c" ) ) );

				// The platform slot in each top-leg group gets a different pair from the circle
				// slots.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_top_leg", "platform", 0, "R4_leg5" ),
					ColorUtil.FromHex( "37abd0" ),
					ColorUtil.FromHex( "6426d1" ) ) );

				// Second leg group under armature "Слой 2". It has the same 12 step slot names and
				// colors as the R4_leg5 group, plus "Слой 5".
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 2", "Слой 5" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 2", "step2_1" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 2", "step2_0" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 2", "step2" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 2", "step_7" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 2", "step_6" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 2", "step_5" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 2", "step_4" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 2", "step_3" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 2", "step_2" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 2", "step_1" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 2", "step_0" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 2", "step" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
					
				// This top-leg group uses armature "Слой 3" with root "Слой 2". Robot4's
				// SpecificSlot normal and fluo lists also use "Слой 3", but with other slot names.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 3", "circle_2", 0, "Слой 2" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "d12a9c" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 3", "circle_1", 0, "Слой 2" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "d12a9c" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 3", "circle_0", 0, "Слой 2" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "d12a9c" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 3", "circle", 0, "Слой 2" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "d12a9c" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "Слой 3", "platform", 0, "Слой 2" ),
					ColorUtil.FromHex( "37abd0" ),
					ColorUtil.FromHex( "6426d1" ) ) );

				// Third leg group under R4_leg3, matching the R4_leg5 group slot for slot and
				// color for color.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg3", "R4_leg2" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg3", "step2_1" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg3", "step2_0" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg3", "step2" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg3", "step_7" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg3", "step_6" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg3", "step_5" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg3", "step_4" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg3", "step_3" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg3", "step_2" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg3", "step_1" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg3", "step_0" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_leg3", "step" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "ae00af" ) ) );
					
				// Root name "R4_leg3" is the only field that separates these five entries from the
				// R4_leg5 top-leg entries.
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_top_leg", "circle_2", 0, "R4_leg3" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "d12a9c" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_top_leg", "circle_1", 0, "R4_leg3" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "d12a9c" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_top_leg", "circle_0", 0, "R4_leg3" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "d12a9c" ) ) );
				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_top_leg", "circle", 0, "R4_leg3" ),
					ColorUtil.FromHex( "7d5174" ),
					ColorUtil.FromHex( "d12a9c" ) ) );

				coloringSlots.Add( new ColoringSlot( new SpecificSlot( "R4_top_leg", "platform", 0, "R4_leg3" ),
					ColorUtil.FromHex( "37abd0" ),
					ColorUtil.FromHex( "6426d1" ) ) );

				// Registers all Robot4 entries. This is the last of the four keys, and once it is
				// added, InitIfNotYet sets the flag.
				_coloringSlotsByName.Add( "Robot4", coloringSlots );
			}
		}
	}
}
