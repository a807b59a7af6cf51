/*
 * Adds one played minute to the current user and saves the users model right away.
 */
using strange.extensions.command.impl;
using Velterel;
using Velterel.Model;
using Velterel.Service;
using UnityEngine;


namespace Velterel.Controller
{
    public class TrackMinuteCommand : EventCommand
    {
		[Inject]
		public IUsersModel UsersModel { get; set; }
		
		public override void Execute()
		{
			UsersModel.GetCurrentUser().IncrementMinutesPlayed();
			UsersModel.Save();
		}
    }
}
