/*
 * Chooses at most one popup at startup, checking conditions in fixed priority order: the first
 * offer on its fire day, the second offer on its fire day, the cross-app offer every N launches,
 * and the upgrade offer at exactly its launch count. Only the first condition that matches shows a
 * popup.
 */
using System;
using System.Collections.Generic;
using Velterel.Model;
using strange.extensions.context.api;
using UnityEngine;
using Velterel.View;

namespace Velterel.Service
{
	public class PopupNotificationsService : IPopupNotificationsService
	{
		public PopupNotificationsService()
		{
		}

		[Inject]
		public ILocalNotificationsModel LocalNotificationsModelObject { get; set; }

		[Inject]
		public IPurchasesService PurchasesService { get; set; }

		public void Init()
		{
			CheckForShowingPopups();
		}

		void CheckForShowingPopups()
		{
			// The day-of-year comparison ignores the year, so a fire day matches that calendar day
			// in any year.
			if (DateTime.Now.DayOfYear == LocalNotificationsModelObject.FirstOfferFireDay)
			{
				Dictionary<string, string> info = new Dictionary<string, string> ();
				info["type"] = "UpgradeOffering";

				PopupSystem.Instance.Show(PopupType.OfferNotification, info);
			}
			else if (DateTime.Now.DayOfYear == LocalNotificationsModelObject.SecondOfferFireDay)
			{
				Dictionary<string, string> info = new Dictionary<string, string> ();
				info["type"] = "SuperUpgradeOffering";
				
				PopupSystem.Instance.Show(PopupType.OfferNotification, info);
			}
			else if (LocalNotificationsModelObject.AppEnteredTimes % LocalNotificationsModelObject.GetRequiredLaunchesNumber("CrossAppOffering") == 0)
			{
				Dictionary<string, string> url = new Dictionary<string, string> ();
				url["link"] = LocalNotificationsModelObject.GetLoadedStringData("CrossAppLinkAndroid");

				PopupSystem.Instance.Show(PopupType.CrossAppOffer, url);
			}
			else if (LocalNotificationsModelObject.AppEnteredTimes == LocalNotificationsModelObject.GetRequiredLaunchesNumber("UpgradeOffer"))
			{
				Dictionary<string, string> info = new Dictionary<string, string> ();
				info["type"] = "UpgradeOffer";
				
				PopupSystem.Instance.Show(PopupType.OfferNotification, info);
			}
			else if (LocalNotificationsModelObject.AppEnteredTimes >= LocalNotificationsModelObject.GetRequiredLaunchesNumber("RateUs") &&
			         !LocalNotificationsModelObject.AppWasRated &&
			         PurchasesModel.GetActivedButNotCollected().Count > 0)
			{
			}
		}
	}
}
