/*
 * Static helpers that map alphabet letters to mini-games and step through the current alphabet
 * with wraparound. They also record the current letter, mini-game and activity set.
 */
using System;
using Velterel.Constants;
using UnityEngine;


namespace Velterel.Model
{
	public static class ActivitiesSet
	{
		public enum Type
		{
			Games,
			Draw
		}

		public static Type CurrentActivitiesSet { get; private set; }
		public static MiniGame CurrentMiniGame { get; private set; }
		public static string CurrentLetter { get; private set; }

		public static MiniGame GetGameFor(string letter)
		{
			var index = Array.FindIndex(Config.Alphabet, s => s.Equals(letter));
			return GetGameFor(index);
		}
		
		/// <summary>
		/// A letter that belongs to the user's name always gives BonusName. In the Spanish
		/// alphabet, Ñ gives BonusBalls, and each later letter moves down one place so the
		/// four-game cycle lines up with the usual alphabet. Example: index 5 gives 5 % 4 = 1,
		/// which is Clay.
		/// </summary>
		public static MiniGame GetGameFor(int index)
		{
			if (UsersModel.IsNameLetter(Config.Alphabet[index]))
			{
				return MiniGame.BonusName;
			}
            // This is a reference comparison, which works because LocalizationModel assigns
            // SpanishAlphabet itself to Alphabet.
            if (Config.Alphabet == Config.SpanishAlphabet)
            {
                var nIndex = Array.FindIndex(Config.Alphabet, s => s.Equals("Ñ"));

                if (index == nIndex)
                    return MiniGame.BonusBalls;
                else if (index > nIndex)
                    index--;
            }

			switch (index % 4)
			{
				case 0: return MiniGame.TubTime;
				case 1: return MiniGame.Clay;
				case 2: return MiniGame.Robots;
				case 3: return MiniGame.Puzzle;
				default: return MiniGame.Puzzle;
			}
		}

		/// <summary>
		/// The last letter wraps to index 0, and GetPrevLetterIndex wraps the first letter to the
		/// last index.
		/// </summary>
		public static int GetNextLetterIndex(string letter)
		{
			var selectedLetterIndex = Array.FindIndex(Config.Alphabet, s => s.Equals(letter));
			var nextLetterIndex = selectedLetterIndex < Config.Alphabet.Length-1
					? selectedLetterIndex + 1
					: 0;
			return nextLetterIndex;
		}
	
		public static int GetPrevLetterIndex(string letter)
		{
			var selectedLetterIndex = Array.FindIndex(Config.Alphabet, s => s.Equals(letter));
			var nextLetterIndex = selectedLetterIndex > 0
					? selectedLetterIndex - 1
					: Config.Alphabet.Length-1;
			return nextLetterIndex;
		}
		
		public static string GetNextLetter(string letter)
		{
			return Config.Alphabet[GetNextLetterIndex(letter)];
		}

		public static string GetPrevLetter(string letter)
		{
			return Config.Alphabet[GetPrevLetterIndex(letter)];
		}

		public static void UpdateCurrent(MiniGame miniGame, string letter)
		{
			CurrentMiniGame = miniGame;
			CurrentLetter = letter;

			// Tracing switches to Draw, BonusBalls and BonusMemo keep the previous set, and every
			// other game selects Games.
			if (miniGame == MiniGame.Tracing)
			{
				CurrentActivitiesSet = ActivitiesSet.Type.Draw;
			}
			else if (miniGame != MiniGame.BonusBalls
			         && miniGame != MiniGame.BonusMemo)
			{
				CurrentActivitiesSet = ActivitiesSet.Type.Games;
			}
		}
	}
}
