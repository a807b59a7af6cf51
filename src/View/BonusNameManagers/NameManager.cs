/*
 * Builds a row of Letter objects spelling a string under a root transform and tracks which of them
 * have been painted. Place must run first: it counts the non-space characters and lays the letters
 * out in a new container, which is centred and shrunk if too wide. Touches are forwarded through
 * OnLetterTouched, and Paint raises OnAllLettersPainted once enough distinct letters are painted.
 */
namespace Velterel.View.BonusNameManagers
{
	using BonusNameItems;
	using Velterel.View.BonusNameConstants;
	using UnityEngine;
	using System.Collections.Generic;
	using System;

	public class NameManager
	{
		/// <summary>
		/// Both events start as empty delegates, so they can be invoked without null checks.
		/// </summary>
		public Action<Letter> OnLetterTouched = letter => { };
		public Action OnAllLettersPainted = () => { };

		private Transform _transformRoot;
		private PaintManager _paintManager;
		private string _name;
		/// <summary>
		/// Target for the painted count. Spaces are excluded here, though a Letter object is still
		/// created for each space.
		/// </summary>
		private int _numLetters;

		private Transform _transformContainer;
		private List<Letter> _paintedLetters = new List<Letter>();
		public NameManager(Transform transformRoot, PaintManager paintManager)
		{
			_transformRoot = transformRoot;
			_paintManager = paintManager;
		}

		public void Place(string name)
		{
			_name = name;
			_numLetters = _name.Replace(" ", string.Empty).Length;
			CreateAndPlaceContainerWithName();
		}

		public void Paint(Letter letter, BonusNameVO.BrushVO brush)
		{
			letter.PaintIt(brush);
			ProcessPaintProgress(letter);
		}

		private void CreateAndPlaceContainerWithName()
		{
			GameObject objContainer = new GameObject(BonusNameValues.Letters.ContainerName);
			_transformContainer = objContainer.transform;
			_transformContainer.SetParent(_transformRoot, false);

			// Running left edge of the next letter; each letter is placed half its scaled width
			// past it.
			float offsetLetterX = 0f;
			for (int i = 0; i < _name.Length; i++)
			{
				GameObject objLetter = new GameObject("" + _name[i]);

				Letter letter = objLetter.AddComponent<Letter>();
				letter.Init(_name[i], _paintManager);
				letter.OnTouched = LetterTouchedHandler;

				Transform transformLetter = objLetter.transform;
				transformLetter.SetParent(_transformContainer, false);

				if(_name[i].ToString() == "Ñ")
				{
					transformLetter.localPosition = new Vector3(offsetLetterX + letter.HalfSize.x * BonusNameValues.Letters.LetterScale, BonusNameValues.Letters.OffsetY + letter.HalfSize.y * BonusNameValues.Letters.LetterScale - 0.35f);
				}
				else
				{
					// A hyphen sits at y = 0 instead of being raised by OffsetY and its half
					// height.
					transformLetter.localPosition = new Vector3(offsetLetterX + letter.HalfSize.x * BonusNameValues.Letters.LetterScale, _name[i].Equals('-') ? 0 : BonusNameValues.Letters.OffsetY + letter.HalfSize.y * BonusNameValues.Letters.LetterScale);
				}

				transformLetter.localScale = new Vector3(BonusNameValues.Letters.LetterScale, BonusNameValues.Letters.LetterScale, 1f);

				offsetLetterX += letter.Size.x * BonusNameValues.Letters.LetterScale + BonusNameValues.Letters.LetterGap;
			}

			// Removes the gap added after the last letter, leaving the row width: three letters of
			// scaled width 2 with gap 0.5 give 7.5 − 0.5 = 7, so the container sits at x = −3.5.
			offsetLetterX -= BonusNameValues.Letters.LetterGap;

			_transformContainer.localPosition = new Vector3(-offsetLetterX / 2, 0f, BonusNameValues.Letters.Z);

			// The row is scaled uniformly down to the allowed width, and the offset is scaled too
			// so the row stays centred.
			if (offsetLetterX > Constants.ViewValues.ViewWidth * BonusNameValues.Letters.MaxWidthToScreenFactor)
			{
				float factorScaleLetters = Constants.ViewValues.ViewWidth * BonusNameValues.Letters.MaxWidthToScreenFactor / offsetLetterX;
				_transformContainer.localScale = new Vector3(factorScaleLetters, factorScaleLetters, 1f);
				_transformContainer.localPosition = new Vector3(-offsetLetterX * factorScaleLetters / 2, 0f, BonusNameValues.Letters.Z);
			}
		}

		private void ProcessPaintProgress(Letter letter)
		{
			// Repainting a letter is not counted again, so the event fires once, when the last new
			// letter is added.
			if (!_paintedLetters.Contains(letter))
			{
				_paintedLetters.Add(letter);
				if (_paintedLetters.Count == _numLetters)
				{
					OnAllLettersPainted();
				}
			}
		}

		private void LetterTouchedHandler(Letter letter)
		{
			OnLetterTouched(letter);
		}
	}
}
