/*
 * Points toward the name letter while it is scrolled off screen. The letter's world x is mapped to
 * Left, Right or Visible, and each change of state swaps the arrows, gift, particles and video
 * button. The state is recomputed every frame until OffAutoUpdateState is called, after which only
 * ReactOnScroll drives it.
 */
using Velterel.Constants;
using UnityEngine;

namespace Velterel.View.MainMenuItems
{
    #region GIFT_POINTER
    /// <summary>
    /// Стрелочка, указывающая на подарок.
    /// </summary>
    public class GiftPointer : MonoBehaviour
    {
        [SerializeField]
        private VideoButton _videoButton;

        [SerializeField]
        private GameObject _leftArrow;

        [SerializeField]
        private GameObject _rightArrow;

        [SerializeField]
        private GameObject _gift;

        [SerializeField]
        private ParticleSystem _particles;

        private Transform _transformNameLetter;

        /// <summary>
        /// Starts as Undefined, so the first UpdateState always counts as a change and sets up
        /// every child.
        /// </summary>
        private State _state;

        private bool _autoUpdateState;

        public void Init(Transform transformNameLetter)
        {
            _transformNameLetter = transformNameLetter;
            _particles.gameObject.SetActive(true);  // Чтобы партиклов были запущены
            _autoUpdateState = true;
        }

        public void OffAutoUpdateState()
        {
            _autoUpdateState = false;
        }

        public void ReactOnScroll()
		{
			UpdateState();
		}

        public MeshFilter GiftMeshFilter
        {
            get { return _gift.GetComponent<MeshFilter>(); }
        }

        public State ScrollState()
        {
            return _state;
        }

        void Update()
        {
            if (_autoUpdateState)
            {
                UpdateState();
            }
        }

        private void UpdateState()
        {
            State newState;
            // With no letter assigned, the letter is treated as visible.
            if (_transformNameLetter == null)
            {
                newState = State.Visible;
            }
            else if (_transformNameLetter.position.x > ViewValues.ViewWidthHalf + 0.2f + 1.25f)
            {
                newState = State.Right;
            }
            else if (_transformNameLetter.position.x < -ViewValues.ViewWidthHalf - 0.2f - 1.25f)
            {
                newState = State.Left;
            }
            else
            {
                newState = State.Visible;
            }
            if (newState != _state)
            {
                _state = newState;
                _rightArrow.SetActive(newState == State.Right);
                _leftArrow.SetActive(newState == State.Left);
                _gift.SetActive(!(newState == State.Visible));
                if (_state == State.Visible)
                {
                    _particles.Stop();
                }
                else
                {
                    _particles.gameObject.SetActive(false);
                    _particles.gameObject.SetActive(true);
                }
                // The video button is shown only in the Visible state, because UpdateState never
                // assigns Undefined.
                _videoButton.gameObject.SetActive(_state != State.Left && _state != State.Right);
                if (_videoButton.gameObject.activeSelf)
                {
                    _videoButton.UpdateView();
                }
            }
            // Deactivating itself in the Visible state also stops this component's Update, so
            // after that only an outside ReactOnScroll call can bring the pointer back.
            if (_state == State.Visible)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }

        public enum State
        {
            Undefined,
            Left,
            Right,
            Visible
        }
    }
    #endregion
}
