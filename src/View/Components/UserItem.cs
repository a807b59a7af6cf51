/*
 * Displays one user as a coloured, tappable tile in one of two modes chosen at Init. In removable
 * mode, taps request removal; in selectable mode, taps select the user and may show a play icon.
 * Each accepted tap plays a random click sound and hands the matching callback to
 * TweensUtil.DoBump. _isBumpNow blocks further taps until that callback runs, and Deactivate
 * blocks taps with nothing here re-enabling them.
 */
using Velterel.Model;
using Velterel.Service;
using Velterel.View.Utils;
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Velterel.View.Components
{
    public class UserItem : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _textName;
        [SerializeField]
        private Image _imageBase;
        [SerializeField]
        private Image _imageSecond;
        [SerializeField]
        private Image _imageShine1;
        [SerializeField]
        private Image _imageShine2;
        [SerializeField]
        private Button _removeButton;

        [SerializeField]
        private GameObject _gameObjectCircle;
        [SerializeField]
        private GameObject _gameObjectPlay;

        /// <summary>
        /// These default to empty delegates so they can be invoked without subscribers.
        /// </summary>
        public Action<UserItem> OnWillSelected = (UserItem item) => { };
        public Action<UserItem> OnSelected = (UserItem item) => { };
        public Action<UserItem> OnWantRemove = (UserItem item) => { };
        
        public User User { get; private set; }

        

        private bool _canRemove;
        private bool _isBumpNow;

        private bool _actived = true;

        public void OnRemove()
        {

            if (_canRemove && !_isBumpNow && _actived)
            {
                _isBumpNow = true;
                TweensUtil.DoBump(transform, () =>
                {
                    _isBumpNow = false;
                    OnWantRemove(this);
                });

                // Random.Range with int arguments excludes the upper bound, so the suffix is 1 or
                // 2.
                SoundService.PlaySound("sfx_ui_tab_select_0" + UnityEngine.Random.Range(1, 3), SoundService.SoundType.SFX);
            }
        }

        public void OnItem()
        {
            if (!_canRemove && !_isBumpNow && _actived)
            {
                // OnWillSelected fires immediately, before the bump, while OnSelected waits for
                // the bump callback.
                OnWillSelected(this);
                _isBumpNow = true;
                _gameObjectPlay.gameObject.SetActive(true);
                TweensUtil.DoBump(transform, () =>
                {
                    _isBumpNow = false;
                    OnSelected(this);
                });

                SoundService.PlaySound("sfx_ui_tab_select_0" + UnityEngine.Random.Range(1, 3), SoundService.SoundType.SFX);
            }
        }

        public void Init(User user, bool canRemove, bool showPlayIcon = false)
        {
            User = user;
            Init(user.Name, user.GetColors(), canRemove, showPlayIcon);
        }

        /// <summary>
        /// colors needs at least three entries: index 0 tints the base, 1 the second image, and 2
        /// both shines. This overload leaves User unchanged.
        /// </summary>
        public void Init(string name, Color[] colors, bool canRemove, bool showPlayIcon = false)
        {
            _canRemove = canRemove;
            _textName.text = name;
            _imageBase.color = colors[0];
            _imageSecond.color = colors[1];
            _imageShine1.color = colors[2];
            _imageShine2.color = colors[2];
            UpdateVisualState(showPlayIcon);
        }

        public void Deactivate()
        {
            _actived = false;
        }

        public void HidePlayIcon()
        {
            _gameObjectPlay.gameObject.SetActive(false);
        }

        public void StopBump()
        {
            transform.DOKill();
        }

        /// <summary>
        /// Only ever deactivates objects, so a second Init that switches modes does not bring back
        /// objects hidden by the first.
        /// </summary>
        private void UpdateVisualState(bool showPlayIcon)
        {
            if (_canRemove)
            {
                _textName.transform.localPosition = Vector3.zero;
                _gameObjectCircle.SetActive(false);
            }
            else
            {
                _removeButton.gameObject.SetActive(false);
                _gameObjectPlay.gameObject.SetActive(showPlayIcon);
            }
        }
    }
}
