/*
 * Drives the choose-user screen by fading between four subviews: stand-by, add-child form, users
 * list and select-user. StartWith has to store the parameters before Start runs, because Init
 * reads the users list, screen type and first-launch flag. Init picks the opening subview from the
 * user count and screen type; after that, callbacks wired in AddEventListeners either move between
 * subviews or dispatch Skiped, Choosed or UsersChanged. The loading background is stopped when
 * stand-by is left and resumed when the add form is cancelled back to it.
 */
namespace Velterel.View
{
    using System.Collections.Generic;
    using UnityEngine;
    using TMPro;
    using Velterel.Model;
    using Velterel.View.Components;
    using Velterel.Constants;
    using Velterel.View.ChooseUser;
    using Velterel.Controller;

	public class ChooseUserView : FadingEventViewWithLoader
	{
        /// <summary>
        /// Tells how the screen was opened: FromOptionsAdd goes straight to the add form and
        /// FromOptionsManage to the users list.
        /// </summary>
        public enum Type
        {
            Default,
            FromOptionsSelect,
            FromOptionsManage,
            FromOptionsAdd
        }

		[SerializeField] StandBySubview _standBySubview;
		[SerializeField] AddKidSubview _addKidSubview;
		[SerializeField] UsersSubview _usersSubview;
        [SerializeField] SelectUserSubview _selectUserSubview;
        [SerializeField] TextMeshProUGUI _textTitle;
        [SerializeField] TextMeshProUGUI _textTitleShadow;

		List<User> _users;
		UserItem _userItemPrefab;
		Type _type;
		bool _firstLaunch;
		/// <summary>
		/// True when the add form was entered from stand-by and false when entered from the users
		/// list; the cancel handler uses it to pick where to return.
		/// </summary>
		bool _addKidFromStandBy;

        /// <summary>
        /// The parameters must be an OpenChooseUser; any other object makes the as-cast yield null
        /// and the property read throw.
        /// </summary>
        public override void StartWith(object parameters)
        {
            _type = (parameters as ScreensEventPayloads.OpenChooseUser).Type;
            _users = (parameters as ScreensEventPayloads.OpenChooseUser).Users;
            _firstLaunch = (parameters as ScreensEventPayloads.OpenChooseUser).FirstLaunch;
        }

        protected override void SetLoadingParams()
        {
            _loadingParams.backgorundColor = Colors.ChooseUserBackgorundColor;
            _loadingParams.loaderColor = Colors.ChooseUserLoaderColor;
            _loadingParams.duration = Config.ChooseUserDuration;
            _loadingParams.delay = Config.ChooseUserDelay;
            _loadingParams.finishOnTap = false;
        }

        protected override void LoadingFinishedHandler()
        {
            _standBySubview.PressSkip();
        }

		protected override void Start ()
		{
            base.Start();
            Init();
        }

        void Init()
        {
			_userItemPrefab = Resources.Load<UserItem>(UIPrefabPathes.Premenu.UserItem);
            AddEventListeners();
            // && binds tighter than ||, so the users-list branch takes one user, manage mode, or
            // exactly two users whose first has IsDefault above 0. For example, two users with a
            // first IsDefault of 0 under Default type fall through to the select-user screen.
            if (_users.Count == 0)
            {
                _standBySubview.gameObject.SetActive(true);
                SwitchTitleToAddChild();
            }
            else if (_type == Type.FromOptionsAdd)
            {
                StandByAddKidClickedHandler();
            }
            else if (_users.Count == 1 || _type == Type.FromOptionsManage || _users.Count == 2 && _users[0].IsDefault > 0)
            {
                StopLoadingBackgroundIfExist();
                _standBySubview.FadeOutAndDeactivate(Config.FadingDuration, 0);
                _usersSubview.gameObject.SetActive(true);
                _usersSubview.FadeIn(Config.FadingDuration, 0);
                _usersSubview.ShowWith(_users, _userItemPrefab);
                SwitchTitleToAddChild();
            }
            else
            {
                StopLoadingBackgroundIfExist();
                _standBySubview.FadeOutAndDeactivate(Config.FadingDuration, 0);
                _selectUserSubview.gameObject.SetActive(true);
                _selectUserSubview.FadeIn(Config.FadingDuration, 0);
                _selectUserSubview.ShowWith(_users, _userItemPrefab, _firstLaunch);
                SwitchTitleToWhoPlaying();
            }
        }

        void AddEventListeners()
        {
            _standBySubview.OnAddKidClicked = StandByAddKidClickedHandler;
            _standBySubview.OnSkipClicked = StandBySkipClickedHandler;
            _addKidSubview.OnCanceled = AddKidCanceledHandler;
            _addKidSubview.OnAccepted = AddKidAcceptedHandler;
            _usersSubview.OnAddClicked = UsersAddClickedHandler;
            _usersSubview.OnUserRemoved = UsersUserRemovedHandler;
            _usersSubview.OnContinueClicked = UsersContinueClickedHandler;
            _usersSubview.OnUserEdit = EditUserHandler;
            _selectUserSubview.OnUserSelected = SelectUserUserSelectedHandler;
            _selectUserSubview.OnManageChildsClicked = ManageChildsClickedHandler;
        }
                    
        /// <summary>
        /// Unlike the other routes into the form, this one neither calls Reset nor sets
        /// _addKidFromStandBy, so the fields and the cancel target keep their previous state.
        /// </summary>
        void EditUserHandler(User user)
        {
            _usersSubview.FadeOutAndDeactivate(Config.FadingDuration, 0);
            _addKidSubview.gameObject.SetActive(true);
            _addKidSubview.FadeIn(Config.FadingDuration, 0);
        }

        void StandByAddKidClickedHandler()
        {
            StopLoadingBackgroundIfExist();
            _standBySubview.FadeOutAndDeactivate(Config.FadingDuration, 0);
            _addKidSubview.Reset();
            _addKidSubview.gameObject.SetActive(true);
            _addKidSubview.FadeIn(Config.FadingDuration, 0);
            _addKidFromStandBy = true;
        }

        void StandBySkipClickedHandler()
        {
            StopLoadingBackgroundIfExist();
			dispatcher.Dispatch(ChooseUserEvent.Skiped);
        }

        void AddKidCanceledHandler()
        {
            // When the form was opened from the options to add a child and came from stand-by,
            // cancelling reports the first user as chosen rather than going back to stand-by.
            if (_type == Type.FromOptionsAdd && _addKidFromStandBy)
            {
                dispatcher.Dispatch(ChooseUserEvent.Choosed, _users[0]);
            }
            else
            {
                _addKidSubview.FadeOutAndDeactivate(Config.FadingDuration, 0);
                // The cast gives both branches of the conditional a common type.
                FadingSubview subview = _addKidFromStandBy ? (FadingSubview)_standBySubview : _usersSubview;
                subview.gameObject.SetActive(true);
                subview.FadeIn(Config.FadingDuration, 0);
                if (subview == _standBySubview)
                {
                    // Restarts the loader that StopLoadingBackgroundIfExist stopped when stand-by
                    // was left.
                    ResumeLoader();
                }
            }
        }

        void AddKidAcceptedHandler(string name, int age)
        {
            // The new child joins the same list object that is later passed to ShowWith, so the
            // users list redraws with the child included.
            var user = new User(name, age, UsersModel.GetFreeColorIndex(), 0);
            _users.Add(user);
			dispatcher.Dispatch(ChooseUserEvent.UsersChanged);
            _addKidSubview.FadeOutAndDeactivate(Config.FadingDuration, 0);
            _usersSubview.gameObject.SetActive(true);
            _usersSubview.FadeIn(Config.FadingDuration, 0);
            _usersSubview.ShowWith(_users, _userItemPrefab);
        }

        void UsersAddClickedHandler()
        {
            _usersSubview.FadeOutAndDeactivate(Config.FadingDuration, 0);
            _addKidSubview.Reset();
            _addKidSubview.gameObject.SetActive(true);
            _addKidSubview.FadeIn(Config.FadingDuration, 0);
            _addKidFromStandBy = false;
        }

        void UsersUserRemovedHandler()
        {
			dispatcher.Dispatch(ChooseUserEvent.UsersChanged);
        }

        /// <summary>
        /// Applies the same count rules as Init: no users skips, one user is chosen, two users with
        /// the first having IsDefault above 0 chooses the second, and any other case opens
        /// select-user. For example, three users open select-user.
        /// </summary>
        void UsersContinueClickedHandler()
        {
            _usersSubview.FadeOutAndDeactivate(Config.FadingDuration, 0);
            if (_users.Count == 0)
            {
                dispatcher.Dispatch(ChooseUserEvent.Skiped);
            }
            else if (_users.Count == 1)
            {
                dispatcher.Dispatch(ChooseUserEvent.Choosed, _users[0]);
            }
            else if (_users.Count == 2 && _users[0].IsDefault > 0)
            {
                dispatcher.Dispatch(ChooseUserEvent.Choosed, _users[1]);
            }
            else
            {
                _selectUserSubview.gameObject.SetActive(true);
                _selectUserSubview.FadeIn(Config.FadingDuration, 0);
                _selectUserSubview.ShowWith(_users, _userItemPrefab, _firstLaunch);
                SwitchTitleToWhoPlaying();
            }
        }

        void SelectUserUserSelectedHandler(User user)
        {
            dispatcher.Dispatch(ChooseUserEvent.Choosed, user);
        }

        void ManageChildsClickedHandler()
        {
            _selectUserSubview.FadeOutAndDeactivate(Config.FadingDuration, 0);
            _usersSubview.gameObject.SetActive(true);
            _usersSubview.FadeIn(Config.FadingDuration, 0);
            _usersSubview.ShowWith(_users, _userItemPrefab);
            SwitchTitleToAddChild();
        }

		/// <summary>
		/// The background is reset and then stopped; the null check lets this run when no loader
		/// exists.
		/// </summary>
		void StopLoadingBackgroundIfExist()
		{
            if (_loadingBackground != null)
            {
			    _loadingBackground.Reset();
			    _loadingBackground.Stop();
            }
		}

        /// <summary>
        /// Title and shadow receive the same localized string so the two layers always match.
        /// </summary>
        void SwitchTitleToAddChild()
        {
            _textTitle.text = LocalizationModel.GetStringFor("Add Child");
            _textTitleShadow.text = LocalizationModel.GetStringFor("Add Child");
        }

        void SwitchTitleToWhoPlaying()
        {
            _textTitle.text = LocalizationModel.GetStringFor("Who is playing?");
            _textTitleShadow.text = LocalizationModel.GetStringFor("Who is playing?");
        }
	}
}
