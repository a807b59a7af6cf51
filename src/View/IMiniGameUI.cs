using System;
using Velterel.Model;
using UnityEngine;

namespace Velterel.View
{
	/// <summary>
	/// The shared mini-game UI (letter, Home and Accept buttons) as a game drives it.
	/// </summary>
	public interface IMiniGameUI
	{
		Action OnAcceptClicked { set; }

		Transform transform { get; }

		void InitWith(MiniGame miniGame, string letterView, BaseMiniGameView miniGameView);

		void ChangeViewLetter(string letterView);

		void MarkGameFinished();

		void ShowHomeButton();

		void ActivateAcceptButton();

		void HideLetter();

		void HideAcceptButton();

		void HideAll();
	}
}
