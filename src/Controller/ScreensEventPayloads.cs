/*
 * Payload classes carried by screen events. Each one sets its values once in the constructor and
 * exposes them through private setters, so receivers cannot reassign them.
 */
using System.Collections.Generic;
using Velterel.Model;
using Velterel.View;

namespace Velterel.Controller
{
	public class ScreensEventPayloads
	{
		public class OpenMiniGame
		{
			/// <summary>
			/// Difficulty defaults to 0; ShowMiniGameCommand builds a fresh payload with the user's
			/// difficulty before the mini-game opens.
			/// </summary>
			public OpenMiniGame(MiniGame miniGame, string letter, float difficulty = 0.0f)
			{
				MiniGame = miniGame;
				Letter = letter;
				Difficulty = difficulty;
			}

			public MiniGame MiniGame { get; private set; }

			public string Letter { get; private set; }

			public float Difficulty { get; private set; }
		}

		public class OpenConfirmLanguage
		{
			public OpenConfirmLanguage(bool isFromOptions)
			{
				IsFromOptions = isFromOptions;
			}

			public bool IsFromOptions { get; private set; }
		}

		public class OpenChooseUser
		{
			public OpenChooseUser(ChooseUserView.Type type, List<User> users, bool firstLaunch = false)
			{
				Type = type;
				// Stores the list reference itself, so changes to that list are visible to the
				// receiver.
				Users = users;
				FirstLaunch = firstLaunch;
			}

			public ChooseUserView.Type Type { get; private set; }
			public List<User> Users { get; private set; }
			public bool FirstLaunch { get; private set; }
		}

		public class OpenOptions
		{
			public OpenOptions(Options options)
			{
				Options = options;
			}

			public Options Options { get; private set; }
		}
	}
}
