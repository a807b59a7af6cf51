/*
 * Shows or hides a video button according to whether the current language's video file is
 * downloaded and whether the user has watched the video. Awake starts a loop that re-evaluates
 * every 3 seconds and redraws only when the state changes; Init wires the touch callback and
 * redraws at once.
 */
using UnityEngine;
using System.Collections;
using System;
using Velterel.View.Components;
using Velterel.View.Utils;
using Velterel.Service;
using Velterel.Model;

namespace Velterel.View.MainMenuItems
{
	public class VideoButton : MonoBehaviour
	{
		#region Constants 

		public enum State
		{
			Inactive,
			Downloading,
			DownloadedNotPlayed,
			DownloadedAndPlayed
		}

		#endregion


		#region Inspector
		[SerializeField]
		private GameObject _button;

		[SerializeField]
		private GameObject _collider;

		[SerializeField]
		private ParticleSystem _particlesStar;
		#endregion

		private Action<object> _onButtonClicked;

		/// <summary>
		/// Starts at Inactive, the enum's default value, which GetStateValue never returns, so the
		/// first evaluation always marks a change.
		/// </summary>
		private State _state;
		private bool _stateChanged;

		#region API

		public void UpdateView()
		{
			UpdateStateValue();
			UpdateState();
		}

		#endregion


		#region Public API

		public void Init(Action<object> onClick)
		{
			_onButtonClicked = onClick;

			AddTouchDispatcher();
			UpdateView();
		}

		#endregion


		#region Private API

		private void Awake()
		{
			StartCoroutine(UpdateStateCoroutine());
		}


		private void AddTouchDispatcher()
		{
			var dispatcher = _collider.AddComponent<TouchDispatcher>();
			dispatcher.OnTouched = _onButtonClicked;
		}


		private void UpdateStateValue()
		{
			var newState = GetStateValue();

			if (_state != newState)
			{
				_state = newState;
				_stateChanged = true;
			}
		}


		private State GetStateValue()
		{
			var state = State.Inactive;

			// The file checked is "{language}_video.mp4", so a language switch returns to
			// Downloading until that language's file exists.
			if (!DownloadablesService.IsFileDownloaded(string.Format("{0}_video.mp4", LocalizationModel.CurrentLanguageCode)))
			{
				state = State.Downloading;
			}
			else
			{
				if (UsersModel.HasUserPlayedVideo())
				{
					state = State.DownloadedAndPlayed;	
				}
				else
				{
					state = State.DownloadedNotPlayed;
				}
			}

			return state;
		}


		private void UpdateState()
		{
			// Star particles show only while the video is downloaded and unwatched; the button
			// shows in both downloaded states.
			_particlesStar.gameObject.SetActive(_state == State.DownloadedNotPlayed);
			_button.SetActive(_state == State.DownloadedNotPlayed || _state == State.DownloadedAndPlayed);
		}


		private IEnumerator UpdateStateCoroutine()
		{
			while (true)
			{
				yield return new WaitForSeconds(3f);

				UpdateStateValue();

				if (_stateChanged)
				{
					UpdateState();
					_stateChanged = false;
				}
			}
		}

		#endregion
	}
}
