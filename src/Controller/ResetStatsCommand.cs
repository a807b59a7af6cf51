/*
 * Resets the current user's statistics through User.Reset and persists the users model
 * immediately.
 */
using strange.extensions.command.impl;
using UnityEngine;
using Velterel.Model;

namespace Velterel.Controller
{
	public class ResetStatsCommand : EventCommand
	{
		[Inject]
		public IUsersModel UsersModel { get; set; }

		public override void Execute()
		{
			UsersModel.GetCurrentUser().Reset();
			UsersModel.Save();
		}
	}
}
