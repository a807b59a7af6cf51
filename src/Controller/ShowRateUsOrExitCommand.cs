/*
 * Either shows the rate-us popup and quits when it closes, or quits at once. The popup needs a day
 * of year other than the one it was last shown on, at least three app entries, enough days since
 * install counted by day of year, and no rating yet.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Velterel.Model;
using Velterel.View;

namespace Velterel.Controller
{
	public class ShowRateUsOrExitCommand : EventCommand
	{
		[Inject]
		public ILocalNotificationsModel LocalNotificationsModelObj { get; set; }


		public override void Execute()
		{
			if (System.DateTime.Now.DayOfYear != LocalNotificationsModelObj.LastRateUsShownDay
					&& LocalNotificationsModelObj.AppEnteredTimes >= 3
			)
			{
				if ((System.DateTime.Now.DayOfYear - LocalNotificationsModelObj.InstallDate) >= LocalNotificationsModelObj.GetRequiredLaunchesNumber("RateUs")
					&& !LocalNotificationsModelObj.AppWasRated
				)
				{
					// Saved before showing, so a second call on the same day quits instead.
					LocalNotificationsModelObj.LastRateUsShownDay = System.DateTime.Now.DayOfYear;
					LocalNotificationsModelObj.Save();
					PopupSystem.Instance.Show(PopupType.RateUs, null,
						data => { Debug.Log("Application.Quit - #1"); Application.Quit(); });
				}
				else
				{
					Debug.Log("Application.Quit - #2"); 
					Application.Quit();
				}
			}
			else
			{
				Debug.Log("Application.Quit - #2"); 
				Application.Quit();
			}
		}
	}
}
