/*
 * Shows the name-game gift, the name label and its shadow copy only to users who have not yet
 * played the name game, and hides them all on request.
 */
using Velterel.Constants;
using Velterel.Model;
using UnityEngine;

namespace Velterel.View.MainMenuItems
{
	#region GIFT_LETTER_ITEM

	/// <summary>
	/// Подарок за тест на имя.
	/// </summary>
	public class GiftLetter : MonoBehaviour
	{
		[SerializeField]
		private GameObject _gift;

        [SerializeField]
        private ParticleSystem _particlesGift;

		[SerializeField]
		private TMPro.TextMeshPro _textName;

		[SerializeField]
		private TMPro.TextMeshPro _textNameShadow;

		public void Init(string name)
		{
			// Both labels get the same text so that the shadow matches the name.
			_textName.text = name;
			_textNameShadow.text = name;
		}

		public void Show()
		{
			if (!UsersModel.HasUserPlayedNameGame())
			{
				_textName.gameObject.SetActive(true);
				_textNameShadow.gameObject.SetActive(true);

				_gift.SetActive(true);

				// для того чтобы эффекты начали проигрываться из начала, а не с середины
				_particlesGift.gameObject.SetActive(false);
				_particlesGift.gameObject.SetActive(true);
			}
		}

		public void Hide()
		{
			_textName.gameObject.SetActive(false);
			_textNameShadow.gameObject.SetActive(false);

			_gift.SetActive(false);
			// Hide stops the particles without deactivating their object, while Show restarts them
			// by switching that object off and on.
			_particlesGift.Stop();
		}
	}
	#endregion
}
