/*
 * Turns a character and a font choice into a mesh resource path string, and looks up per-character
 * tables of index ranges split into "rings" and "holes". The path is built by string concatenation
 * alone, with a few special cases. The range tables live in one static nested dictionary (font,
 * then character) that stays null until the first GetRingsHolesDataFor call. That call runs
 * InitRingHolesData, which calls one builder per font; each builder runs one small method per
 * character and then registers the finished inner dictionary. Later lookups go straight to the
 * cached dictionaries, which both fonts fill with the same 56 characters: A–Z, Ñ, a–z, ñ, '-' and
 * ' '.
 */
using System;
using System.Collections.Generic;

namespace Velterel.Constants
{
	/// <summary>
	/// Static holder, so the path prefixes and the lazily built range tables are shared by every
	/// caller in the process.
	/// </summary>
	public static class LetterMeshValues
	{
		/// <summary>
		/// The member names are concatenated into paths by GetMeshPathFor through the enum's string
		/// conversion, so renaming a member changes the folder segment, e.g. VAG yields "VAG". The
		/// members are also the outer keys of the range tables.
		/// </summary>
		public enum Font
		{
			Burbank,
			VAG,
		}

		/// <summary>
		/// A pair of integers naming one range. Both values are set only through the constructor
		/// and cannot be reassigned from outside. The constructor does not check that StartIndex is
		/// less than or equal to EndIndex. In the tables below, a range that follows another starts
		/// at the previous EndIndex plus one, e.g. 0–36 then 37–40.
		/// </summary>
		public class Indexes
		{
			public Indexes(int startIndex, int endIndex)
			{
				StartIndex = startIndex;
				EndIndex = endIndex;
			}

			public int StartIndex { get; private set; }
			public int EndIndex { get; private set; }
		}

		/// <summary>
		/// Groups the ranges recorded for one character into two lists, Rings and Holes. Entries
		/// keep the order of the AddRing and AddHole calls, which is not always ascending by index:
		/// some entries list a ring before a hole that sits at lower indexes.
		/// </summary>
		public class RingsHolesData
		{
			public RingsHolesData()
			{ 
				// Both lists are created here and the property setters are private, so Rings and
				// Holes are never null. The lists themselves stay mutable for anyone holding the
				// object.
				Rings = new List<Indexes>();
				Holes = new List<Indexes>();
			}

			public List<Indexes> Rings { get; private set; }
			public List<Indexes> Holes { get; private set; }

			/// <summary>
			/// Appends without checking for overlap or duplicates. Callers of GetRingsHolesDataFor
			/// get the cached instance, so calling this on a returned object changes the table for
			/// every later lookup of that character.
			/// </summary>
			public void AddRing(int startIndex, int endIndex)
			{
				Rings.Add(new Indexes(startIndex, endIndex));
			}

			public void AddHole(int startIndex, int endIndex)
			{
				Holes.Add(new Indexes(startIndex, endIndex));
			}
		}

		/// <summary>
		/// Public, mutable static prefixes. GetMeshPathFor reads them on every call, so reassigning
		/// one changes every path built afterwards. The prefix ends with '/' and the case folders
		/// begin with '/'. The font name fits between them, giving "Meshes/Letters/VAG/Upper/...".
		/// </summary>
		public static string LetterMeshesPath = "Meshes/Letters/";
		public static string UpperDir = "/Upper/";
		public static string LowerDir = "/Lower/";

		/// <summary>
		/// Builds the path from four pieces: prefix, font name, case folder and file name. It never
		/// touches the range tables and never fails on an unknown character. A digit or other
		/// character without case is returned by ToUpper unchanged, so it gets an Upper path such
		/// as "Meshes/Letters/Burbank/Upper/7", even though GetRingsHolesDataFor has no entry for
		/// it.
		/// </summary>
		public static string GetMeshPathFor(char c, Font font)
		{
			// Working on a one-character string lets the case test below use string ToUpper, which
			// follows the current culture.
			string letter = c.ToString();
			// This check has to come before the case test. A space is unchanged by ToUpper, so
			// without it ' ' would become ".../Upper/ " instead of sharing the minus mesh. The
			// minus path has no case folder: ("-", Burbank) gives "Meshes/Letters/Burbank/minus".
			if (letter.Equals("-") || letter.Equals(" "))
				return LetterMeshesPath + font + "/minus";
			// Ñ would pass the uppercase test anyway, so this branch only swaps the file name,
			// giving "Meshes/Letters/VAG/Upper/NSpain" instead of a name containing the accented
			// character.
			if (letter.Equals("Ñ"))
				return LetterMeshesPath + font + UpperDir + "NSpain";
			if (letter.Equals("ñ"))
				return LetterMeshesPath + font + LowerDir + "nSpain";
			// The test is whether upper-casing leaves the string unchanged. For 'A' it does, so
			// the result is "Meshes/Letters/VAG/Upper/A". For 'a' it does not, so control falls
			// through to the Lower path.
			if (letter.ToUpper().Equals(letter))
				return LetterMeshesPath + font + UpperDir + letter;
			// Reached only by characters that ToUpper changes, e.g. ('g', Burbank) gives
			// "Meshes/Letters/Burbank/Lower/g".
			return LetterMeshesPath + font + LowerDir + letter;
		}

		/// <summary>
		/// Null until the first GetRingsHolesDataFor call, which is the only place it is checked.
		/// It is public and assignable, so any non-null value stored here from outside is used as
		/// is and the built-in tables are never created.
		/// </summary>
		public static Dictionary<Font, Dictionary<char, RingsHolesData>> _ringsHolesData;

		/// <summary>
		/// A lookup in two steps, font then character, with no fallback. A character outside the 56
		/// registered ones, such as a digit or an accented vowel other than ñ, throws
		/// KeyNotFoundException from the dictionary indexer. The returned object is the shared
		/// cached instance, not a copy.
		/// </summary>
		public static RingsHolesData GetRingsHolesDataFor(char c, Font font)
		{
			// Lazy initialisation: the tables are built once, on demand, and the null check is the
			// only guard against building them again.
			if (_ringsHolesData == null)
			{
				InitRingHolesData();
			}
			// Both indexers throw KeyNotFoundException for a missing key. An outer miss can only
			// happen when _ringsHolesData was replaced from outside, because InitRingHolesData
			// adds both enum members.
			return _ringsHolesData[font][c];
		}

		/// <summary>
		/// Assigns a fresh empty outer dictionary before the builders run, because each builder
		/// adds its inner dictionary directly to _ringsHolesData. If the field were still null at
		/// that point, the builder's final Add would throw NullReferenceException.
		/// </summary>
		private static void InitRingHolesData()
		{
			_ringsHolesData = new Dictionary<Font, Dictionary<char, RingsHolesData>>();

			// The order of the two builders only sets the outer dictionary's insertion order.
			// Lookups are by key, so swapping them changes no result.
			AddVAGDictionary();
			AddBurbankDictionary();
		}

		/// <summary>
		/// Fills a local dictionary character by character and publishes it only at the end. If any
		/// per-character method throws, for example a duplicate key from Dictionary.Add, the VAG
		/// entry is never added.
		/// </summary>
		private static void AddVAGDictionary()
		{
			// Local until the last line, so a half-filled table is not reachable through
			// _ringsHolesData while it is being built.
			Dictionary<char, RingsHolesData> letterToRingsHoles = new Dictionary<char, RingsHolesData>();

			AddVAGUpperA(letterToRingsHoles);
			AddVAGUpperB(letterToRingsHoles);
			AddVAGUpperC(letterToRingsHoles);
			AddVAGUpperD(letterToRingsHoles);
			AddVAGUpperE(letterToRingsHoles);
			AddVAGUpperF(letterToRingsHoles);
			AddVAGUpperG(letterToRingsHoles);
			AddVAGUpperH(letterToRingsHoles);
			AddVAGUpperI(letterToRingsHoles);
			AddVAGUpperJ(letterToRingsHoles);
			AddVAGUpperK(letterToRingsHoles);
			AddVAGUpperL(letterToRingsHoles);
			AddVAGUpperM(letterToRingsHoles);
			AddVAGUpperN(letterToRingsHoles);
			AddVAGUpperO(letterToRingsHoles);
			AddVAGUpperP(letterToRingsHoles);
			AddVAGUpperQ(letterToRingsHoles);
			AddVAGUpperR(letterToRingsHoles);
			AddVAGUpperS(letterToRingsHoles);
			AddVAGUpperT(letterToRingsHoles);
			AddVAGUpperU(letterToRingsHoles);
			AddVAGUpperV(letterToRingsHoles);
			AddVAGUpperW(letterToRingsHoles);
			AddVAGUpperX(letterToRingsHoles);
			AddVAGUpperY(letterToRingsHoles);
			AddVAGUpperZ(letterToRingsHoles);
			// Each per-character method calls Dictionary.Add, which throws ArgumentException on a
			// repeated key. A character can therefore be registered only once per font, and adding
			// a second method for an existing letter fails at initialisation.
			AddVAGUpperNSpain(letterToRingsHoles);

			AddVAGLowerA(letterToRingsHoles);
			AddVAGLowerB(letterToRingsHoles);
			AddVAGLowerC(letterToRingsHoles);
			AddVAGLowerD(letterToRingsHoles);
			AddVAGLowerE(letterToRingsHoles);
			AddVAGLowerF(letterToRingsHoles);
			AddVAGLowerG(letterToRingsHoles);
			AddVAGLowerH(letterToRingsHoles);
			AddVAGLowerI(letterToRingsHoles);
			AddVAGLowerJ(letterToRingsHoles);
			AddVAGLowerK(letterToRingsHoles);
			AddVAGLowerL(letterToRingsHoles);
			AddVAGLowerM(letterToRingsHoles);
			AddVAGLowerN(letterToRingsHoles);
			AddVAGLowerO(letterToRingsHoles);
			AddVAGLowerP(letterToRingsHoles);
			AddVAGLowerQ(letterToRingsHoles);
			AddVAGLowerR(letterToRingsHoles);
			AddVAGLowerS(letterToRingsHoles);
			AddVAGLowerT(letterToRingsHoles);
			AddVAGLowerU(letterToRingsHoles);
			AddVAGLowerV(letterToRingsHoles);
			AddVAGLowerW(letterToRingsHoles);
			AddVAGLowerX(letterToRingsHoles);
			AddVAGLowerY(letterToRingsHoles);
			AddVAGLowerZ(letterToRingsHoles);
			AddVAGLowerNSpain(letterToRingsHoles);
			// Registers two keys, '-' and ' ', which brings the VAG table to 56 entries, matching
			// the Burbank table.
			AddVAGMinus(letterToRingsHoles);

			// Publishing under Font.VAG. A second Add with the same font would throw, which cannot
			// happen here because InitRingHolesData always starts from a new outer dictionary.
			_ringsHolesData.Add(Font.VAG, letterToRingsHoles);
		}

		/// <summary>
		/// Typical entry: one ring 0–36 and one hole 37–40, so together the ranges cover indexes 0
		/// through 40 without a gap.
		/// </summary>
		private static void AddVAGUpperA(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 36);
			data.AddHole(37, 40);
			dictionary.Add('A', data);
		}
		/// <summary>
		/// The ring does not start at 0 here. Holes take 0–10 and 38–48 on either side of ring
		/// 11–37, and the Holes list keeps them in that call order.
		/// </summary>
		private static void AddVAGUpperB(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(11, 37);
			data.AddHole(0, 10);
			data.AddHole(38, 48);
			dictionary.Add('B', data);
		}
		private static void AddVAGUpperC(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 39);
			dictionary.Add('C', data);
		}
		/// <summary>
		/// The hole 0–10 comes before the ring 11–29 in index order, but is still recorded after it
		/// in call order.
		/// </summary>
		private static void AddVAGUpperD(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(11, 29);
			data.AddHole(0, 10);
			dictionary.Add('D', data);
		}
		private static void AddVAGUpperE(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 40);
			dictionary.Add('E', data);
		}
		private static void AddVAGUpperF(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 34);
			dictionary.Add('F', data);
		}
		private static void AddVAGUpperG(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 49);
			dictionary.Add('G', data);
		}
		private static void AddVAGUpperH(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 39);
			dictionary.Add('H', data);
		}
		private static void AddVAGUpperI(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 17);
			dictionary.Add('I', data);
		}
		private static void AddVAGUpperJ(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 33);
			dictionary.Add('J', data);
		}
		private static void AddVAGUpperK(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 46);
			dictionary.Add('K', data);
		}
		private static void AddVAGUpperL(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 23);
			dictionary.Add('L', data);
		}
		private static void AddVAGUpperM(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 58);
			dictionary.Add('M', data);
		}
		private static void AddVAGUpperN(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 39);
			dictionary.Add('N', data);
		}
		/// <summary>
		/// One ring and one hole of equal length, 0–15 and 16–31. The same numbers recur for
		/// lowercase o here and for both o entries in Burbank.
		/// </summary>
		private static void AddVAGUpperO(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 15);
			data.AddHole(16, 31);
			dictionary.Add('O', data);
		}
		private static void AddVAGUpperP(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(11, 34);
			data.AddHole(0, 10);
			dictionary.Add('P', data);
		}
		/// <summary>
		/// The hole 34–67 is longer than the ring 0–33, so no size relation between rings and holes
		/// can be assumed.
		/// </summary>
		private static void AddVAGUpperQ(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 33);
			data.AddHole(34, 67);
			dictionary.Add('Q', data);
		}
		private static void AddVAGUpperR(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 37);
			data.AddHole(38, 48);
			dictionary.Add('R', data);
		}
		private static void AddVAGUpperS(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 55);
			dictionary.Add('S', data);
		}
		private static void AddVAGUpperT(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 28);
			dictionary.Add('T', data);
		}
		private static void AddVAGUpperU(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 35);
			dictionary.Add('U', data);
		}
		private static void AddVAGUpperV(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 35);
			dictionary.Add('V', data);
		}
		private static void AddVAGUpperW(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 58);
			dictionary.Add('W', data);
		}
		private static void AddVAGUpperX(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 55);
			dictionary.Add('X', data);
		}
		private static void AddVAGUpperY(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 37);
			dictionary.Add('Y', data);
		}
		private static void AddVAGUpperZ(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 37);
			dictionary.Add('Z', data);
		}
		/// <summary>
		/// Two rings and no holes, 0–46 and 47–78. Callers that read only Rings[0] would miss the
		/// second range.
		/// </summary>
		private static void AddVAGUpperNSpain(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 46);
			data.AddRing(47, 78);
			dictionary.Add('Ñ', data);
		}
		private static void AddVAGLowerA(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 32);
			data.AddHole(33, 48);
			dictionary.Add('a', data);
		}
		private static void AddVAGLowerB(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 33);
			data.AddHole(34, 49);
			dictionary.Add('b', data);
		}
		private static void AddVAGLowerC(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 39);
			dictionary.Add('c', data);
		}
		private static void AddVAGLowerD(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 33);
			data.AddHole(34, 49);
			dictionary.Add('d', data);
		}
		private static void AddVAGLowerE(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 32);
			data.AddHole(33, 41);
			dictionary.Add('e', data);
		}
		private static void AddVAGLowerF(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 47);
			dictionary.Add('f', data);
		}
		private static void AddVAGLowerG(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 45);
			data.AddHole(46, 61);
			dictionary.Add('g', data);
		}
		private static void AddVAGLowerH(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 45);
			dictionary.Add('h', data);
		}
		/// <summary>
		/// Two back-to-back rings, 0–17 and 18–33. Lowercase j below uses exactly the same ranges.
		/// </summary>
		private static void AddVAGLowerI(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 17);
			data.AddRing(18, 33);
			dictionary.Add('i', data);
		}
		private static void AddVAGLowerJ(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 17);
			data.AddRing(18, 33);
			dictionary.Add('j', data);
		}
		private static void AddVAGLowerK(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 47);
			dictionary.Add('k', data);
		}
		private static void AddVAGLowerL(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 17);
			dictionary.Add('l', data);
		}
		private static void AddVAGLowerM(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 69);
			dictionary.Add('m', data);
		}
		private static void AddVAGLowerN(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 43);
			dictionary.Add('n', data);
		}
		private static void AddVAGLowerO(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 15);
			data.AddHole(16, 31);
			dictionary.Add('o', data);
		}
		private static void AddVAGLowerP(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 33);
			data.AddHole(34, 49);
			dictionary.Add('p', data);
		}
		/// <summary>
		/// Ring 16–49 follows hole 0–15 in index order. The VAG lowercase p entry with the same
		/// span instead puts the ring first.
		/// </summary>
		private static void AddVAGLowerQ(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(16, 49);
			data.AddHole(0, 15);
			dictionary.Add('q', data);
		}
		private static void AddVAGLowerR(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 33);
			dictionary.Add('r', data);
		}
		private static void AddVAGLowerS(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 51);
			dictionary.Add('s', data);
		}
		private static void AddVAGLowerT(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 39);
			dictionary.Add('t', data);
		}
		private static void AddVAGLowerU(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 35);
			dictionary.Add('u', data);
		}
		private static void AddVAGLowerV(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 36);
			dictionary.Add('v', data);
		}
		private static void AddVAGLowerW(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 58);
			dictionary.Add('w', data);
		}
		private static void AddVAGLowerX(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 55);
			dictionary.Add('x', data);
		}
		private static void AddVAGLowerY(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 40);
			dictionary.Add('y', data);
		}
		private static void AddVAGLowerZ(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 45);
			dictionary.Add('z', data);
		}
		/// <summary>
		/// Two rings spanning 0–91, the widest range span in the VAG table.
		/// </summary>
		private static void AddVAGLowerNSpain(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 56);
			data.AddRing(57, 91);
			dictionary.Add('ñ', data);
		}
		/// <summary>
		/// The one RingsHolesData instance is stored under both keys, so '-' and ' ' share one
		/// object. Adding a range to it through either key changes both lookups.
		/// </summary>
		private static void AddVAGMinus(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 15);
			dictionary.Add('-', data);
			// Mirrors GetMeshPathFor, where a space also maps to the minus mesh path.
			dictionary.Add(' ', data);
		}

		/// <summary>
		/// Same construction as the VAG builder, with the same 56 keys registered through
		/// Burbank-specific ranges. Many Burbank ranges differ from the VAG ones for the same
		/// character, so the tables must not be shared between fonts.
		/// </summary>
		private static void AddBurbankDictionary()
		{
			Dictionary<char, RingsHolesData> letterToRingsHoles = new Dictionary<char, RingsHolesData>();

			AddBurbankUpperA(letterToRingsHoles);
			AddBurbankUpperB(letterToRingsHoles);
			AddBurbankUpperC(letterToRingsHoles);
			AddBurbankUpperD(letterToRingsHoles);
			AddBurbankUpperE(letterToRingsHoles);
			AddBurbankUpperF(letterToRingsHoles);
			AddBurbankUpperG(letterToRingsHoles);
			AddBurbankUpperH(letterToRingsHoles);
			AddBurbankUpperI(letterToRingsHoles);
			AddBurbankUpperJ(letterToRingsHoles);
			AddBurbankUpperK(letterToRingsHoles);
			AddBurbankUpperL(letterToRingsHoles);
			AddBurbankUpperM(letterToRingsHoles);
			AddBurbankUpperN(letterToRingsHoles);
			AddBurbankUpperO(letterToRingsHoles);
			AddBurbankUpperP(letterToRingsHoles);
			AddBurbankUpperQ(letterToRingsHoles);
			AddBurbankUpperR(letterToRingsHoles);
			AddBurbankUpperS(letterToRingsHoles);
			AddBurbankUpperT(letterToRingsHoles);
			AddBurbankUpperU(letterToRingsHoles);
			AddBurbankUpperV(letterToRingsHoles);
			AddBurbankUpperW(letterToRingsHoles);
			AddBurbankUpperX(letterToRingsHoles);
			AddBurbankUpperY(letterToRingsHoles);
			AddBurbankUpperZ(letterToRingsHoles);
			AddBurbankUpperNSpain(letterToRingsHoles);

			AddBurbankLowerA(letterToRingsHoles);
			AddBurbankLowerB(letterToRingsHoles);
			AddBurbankLowerC(letterToRingsHoles);
			AddBurbankLowerD(letterToRingsHoles);
			AddBurbankLowerE(letterToRingsHoles);
			AddBurbankLowerF(letterToRingsHoles);
			AddBurbankLowerG(letterToRingsHoles);
			AddBurbankLowerH(letterToRingsHoles);
			AddBurbankLowerI(letterToRingsHoles);
			AddBurbankLowerJ(letterToRingsHoles);
			AddBurbankLowerK(letterToRingsHoles);
			AddBurbankLowerL(letterToRingsHoles);
			AddBurbankLowerM(letterToRingsHoles);
			AddBurbankLowerN(letterToRingsHoles);
			AddBurbankLowerO(letterToRingsHoles);
			AddBurbankLowerP(letterToRingsHoles);
			AddBurbankLowerQ(letterToRingsHoles);
			AddBurbankLowerR(letterToRingsHoles);
			AddBurbankLowerS(letterToRingsHoles);
			AddBurbankLowerT(letterToRingsHoles);
			AddBurbankLowerU(letterToRingsHoles);
			AddBurbankLowerV(letterToRingsHoles);
			AddBurbankLowerW(letterToRingsHoles);
			AddBurbankLowerX(letterToRingsHoles);
			AddBurbankLowerY(letterToRingsHoles);
			AddBurbankLowerZ(letterToRingsHoles);
			AddBurbankLowerNSpain(letterToRingsHoles);
			AddBurbankMinus(letterToRingsHoles);

			// Published only after every character is added, matching the VAG builder.
			_ringsHolesData.Add(Font.Burbank, letterToRingsHoles);
		}


		/// <summary>
		/// Ring 0–28 and hole 29–34. The VAG A uses 0–36 and 37–40, an example of the same
		/// character differing between fonts.
		/// </summary>
		private static void AddBurbankUpperA(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 28);
			data.AddHole(29, 34);
			dictionary.Add('A', data);
		}
		/// <summary>
		/// Unlike the VAG B, the ring starts at 0 and both holes follow it: 28–43 and 44–59.
		/// </summary>
		private static void AddBurbankUpperB(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 27);
			data.AddHole(28, 43);
			data.AddHole(44, 59);
			dictionary.Add('B', data);
		}
		private static void AddBurbankUpperC(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 39);
			dictionary.Add('C', data);
		}
		/// <summary>
		/// The hole 0–11 precedes the ring 12–31 in index order, the same layout as the VAG D with
		/// one more index each.
		/// </summary>
		private static void AddBurbankUpperD(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(12, 31);
			data.AddHole(0, 11);
			dictionary.Add('D', data);
		}
		private static void AddBurbankUpperE(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 47);
			dictionary.Add('E', data);
		}
		private static void AddBurbankUpperF(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 36);
			dictionary.Add('F', data);
		}
		private static void AddBurbankUpperG(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 44);
			dictionary.Add('G', data);
		}
		private static void AddBurbankUpperH(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 38);
			dictionary.Add('H', data);
		}
		private static void AddBurbankUpperI(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 15);
			dictionary.Add('I', data);
		}
		private static void AddBurbankUpperJ(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 39);
			dictionary.Add('J', data);
		}
		private static void AddBurbankUpperK(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 44);
			dictionary.Add('K', data);
		}
		private static void AddBurbankUpperL(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 23);
			dictionary.Add('L', data);
		}
		private static void AddBurbankUpperM(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 51);
			dictionary.Add('M', data);
		}
		private static void AddBurbankUpperN(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 39);
			dictionary.Add('N', data);
		}
		private static void AddBurbankUpperO(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 15);
			data.AddHole(16, 31);
			dictionary.Add('O', data);
		}
		/// <summary>
		/// Ring first, 0–20, then hole 21–36. The VAG P lists its hole at 0–10 before the ring.
		/// </summary>
		private static void AddBurbankUpperP(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 20);
			data.AddHole(21, 36);
			dictionary.Add('P', data);
		}
		private static void AddBurbankUpperQ(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 31);
			data.AddHole(32, 47);
			dictionary.Add('Q', data);
		}
		private static void AddBurbankUpperR(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 36);
			data.AddHole(37, 52);
			dictionary.Add('R', data);
		}
		private static void AddBurbankUpperS(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 55);
			dictionary.Add('S', data);
		}
		private static void AddBurbankUpperT(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 28);
			dictionary.Add('T', data);
		}
		private static void AddBurbankUpperU(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 39);
			dictionary.Add('U', data);
		}
		private static void AddBurbankUpperV(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 27);
			dictionary.Add('V', data);
		}
		private static void AddBurbankUpperW(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 51);
			dictionary.Add('W', data);
		}
		private static void AddBurbankUpperX(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 44);
			dictionary.Add('X', data);
		}
		private static void AddBurbankUpperY(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 35);
			dictionary.Add('Y', data);
		}
		private static void AddBurbankUpperZ(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 39);
			dictionary.Add('Z', data);
		}
		/// <summary>
		/// Two rings, 0–15 and 16–48, far shorter in total than the VAG Ñ at 0–78.
		/// </summary>
		private static void AddBurbankUpperNSpain(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 15);
			data.AddRing(16, 48);
			dictionary.Add('Ñ', data);
		}
		private static void AddBurbankLowerA(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 48);
			data.AddHole(49, 61);
			dictionary.Add('a', data);
		}
		private static void AddBurbankLowerB(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 35);
			data.AddHole(36, 51);
			dictionary.Add('b', data);
		}
		private static void AddBurbankLowerC(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 39);
			dictionary.Add('c', data);
		}
		private static void AddBurbankLowerD(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 35);
			data.AddHole(36, 51);
			dictionary.Add('d', data);
		}
		private static void AddBurbankLowerE(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 31);
			data.AddHole(32, 43);
			dictionary.Add('e', data);
		}
		private static void AddBurbankLowerF(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 48);
			dictionary.Add('f', data);
		}
		/// <summary>
		/// The longest Burbank entry: one ring 0–67 followed by two holes, 68–83 and 84–99.
		/// </summary>
		private static void AddBurbankLowerG(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 67);
			data.AddHole(68, 83);
			data.AddHole(84, 99);
			dictionary.Add('g', data);
		}
		private static void AddBurbankLowerH(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 47);
			dictionary.Add('h', data);
		}
		private static void AddBurbankLowerI(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 15);
			data.AddRing(16, 31);
			dictionary.Add('i', data);
		}
		/// <summary>
		/// Two rings like the i entry, but the second runs 16–47 rather than 16–31, so i and j
		/// differ here while they match in the VAG table.
		/// </summary>
		private static void AddBurbankLowerJ(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 15);
			data.AddRing(16, 47);
			dictionary.Add('j', data);
		}
		private static void AddBurbankLowerK(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 47);
			dictionary.Add('k', data);
		}
		private static void AddBurbankLowerL(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 15);
			dictionary.Add('l', data);
		}
		private static void AddBurbankLowerM(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 75);
			dictionary.Add('m', data);
		}
		private static void AddBurbankLowerN(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 47);
			dictionary.Add('n', data);
		}
		private static void AddBurbankLowerO(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 15);
			data.AddHole(16, 31);
			dictionary.Add('o', data);
		}
		private static void AddBurbankLowerP(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 35);
			data.AddHole(36, 51);
			dictionary.Add('p', data);
		}
		private static void AddBurbankLowerQ(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 32);
			data.AddHole(33, 48);
			dictionary.Add('q', data);
		}
		private static void AddBurbankLowerR(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 31);
			dictionary.Add('r', data);
		}
		private static void AddBurbankLowerS(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 55);
			dictionary.Add('s', data);
		}
		private static void AddBurbankLowerT(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 57);
			dictionary.Add('t', data);
		}
		private static void AddBurbankLowerU(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 47);
			dictionary.Add('u', data);
		}
		private static void AddBurbankLowerV(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0,27);
			dictionary.Add('v', data);
		}
		private static void AddBurbankLowerW(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 48);
			dictionary.Add('w', data);
		}
		private static void AddBurbankLowerX(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 44);
			dictionary.Add('x', data);
		}
		private static void AddBurbankLowerY(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0,31);
			dictionary.Add('y', data);
		}
		private static void AddBurbankLowerZ(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 39);
			dictionary.Add('z', data);
		}
		/// <summary>
		/// Two rings, 0–34 and 35–65, with no holes, matching the ring-only layout of the VAG ñ.
		/// </summary>
		private static void AddBurbankLowerNSpain(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 34);
			data.AddRing(35, 65);
			dictionary.Add('ñ', data);
		}
		/// <summary>
		/// As in the VAG table, the same instance is stored under both '-' and ' '. Its single ring
		/// 0–15 matches the VAG minus numbers, but the two fonts each hold their own object.
		/// </summary>
		private static void AddBurbankMinus(Dictionary<char, RingsHolesData> dictionary)
		{
			RingsHolesData data = new RingsHolesData();
			data.AddRing(0, 15);
			dictionary.Add('-', data);
			dictionary.Add(' ', data);
		}
	}
}
