/*
 * Relays the view's Skiped, Choosed and UsersChanged events from the view's own dispatcher to the
 * mediator's dispatcher, passing the Choosed payload data through unchanged. Listeners added in
 * OnRegister are removed in OnDestroy using the same handler references, so the two lists must
 * stay matched.
 */
namespace Velterel.View
{
	using strange.extensions.dispatcher.eventdispatcher.api;
	using strange.extensions.dispatcher.eventdispatcher.impl;
	using strange.extensions.mediation.impl;

	public class ChooseUserMediator : EventMediator
	{
		[Inject] public ChooseUserView View { get; set;}

		public override void OnRegister()
		{
			View.dispatcher.AddListener(ChooseUserEvent.Skiped, ViewSkipedHandler);
			View.dispatcher.AddListener(ChooseUserEvent.Choosed, ViewChoosedHandler);
			View.dispatcher.AddListener(ChooseUserEvent.UsersChanged, ViewUsersChangedHandler);
		}

		void OnDestroy()
		{
			View.dispatcher.RemoveListener(ChooseUserEvent.Skiped, ViewSkipedHandler);
			View.dispatcher.RemoveListener(ChooseUserEvent.Choosed, ViewChoosedHandler);
			View.dispatcher.RemoveListener(ChooseUserEvent.UsersChanged, ViewUsersChangedHandler);
		}

		void ViewSkipedHandler()
		{
			dispatcher.Dispatch(ChooseUserEvent.Skiped);
		}

		/// <summary>
		/// payload.data carries the User that the view dispatched.
		/// </summary>
		void ViewChoosedHandler(IEvent payload)
		{
			dispatcher.Dispatch(ChooseUserEvent.Choosed, payload.data);
		}

		void ViewUsersChangedHandler()
		{
			dispatcher.Dispatch(ChooseUserEvent.UsersChanged);
		}
	}
}
