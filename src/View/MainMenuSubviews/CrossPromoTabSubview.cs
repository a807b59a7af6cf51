/*
 * Shows the cross-promo tab only if CrossPromoModel says so, checked once in Awake. A tap opens
 * the cross-promo popup, unless another popup is already open, and hides the tab 0.8 seconds
 * later.
 */
using System.Collections;
using Velterel.Model;
using UnityEngine;

namespace Velterel.View.MainMenuSubviews
{
	public class CrossPromoTabSubview : MonoBehaviour
	{
		[SerializeField] private GameObject _tab;

		public void OnTap()
		{
			if(!PopupSystem.Instance.IsAnyPopupNow())
			{
				PopupSystem.Instance.Show(PopupType.CrossPromo);

				StartCoroutine(this.HideTabCoroutine());
			}
		}

		#region Private methods

		private void Awake()
		{
			this.UpdateViewState();
		}

		private void UpdateViewState()
		{
			_tab.SetActive(CrossPromoModel.IsMoreTabNeedShown());
		}

        private IEnumerator HideTabCoroutine()
		{
			yield return new WaitForSeconds(0.8f);

			this._tab.SetActive(false);
		}
		#endregion
	}
}
