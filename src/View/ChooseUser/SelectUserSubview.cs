/*
 * Shows the non-default users as a horizontal scrolling row of items and reports which one is
 * picked. ShowWith destroys any earlier items, builds one item per non-default user from the given
 * prefab, and then starts a coroutine. The coroutine waits for layout, pads both ends of the row
 * so an item can sit in the middle, and scrolls to the selected user. Picking a user takes two
 * callbacks from the item, in order: OnWillSelected records the user and dims the other items,
 * then OnSelected raises OnUserSelected with that recorded user.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velterel.Model;
using Velterel.View.Components;
using Velterel.View.Utils;
using Velterel.Service;
using Velterel.Constants;
using DG.Tweening;

namespace Velterel.View.ChooseUser
{
	public class SelectUserSubview : FadingSubview
	{
		[SerializeField] private Transform      _transformContainer;
        [SerializeField] private BumpButton     _buttonManageChilds;
        [SerializeField] private ScrollRect     _scrollRect;
        [SerializeField] private Transform      _transformSpaceRight;
        [SerializeField] private LayoutElement  _layoutElementSpaceLeft;
        [SerializeField] private LayoutElement  _layoutElementSpaceRight;
        [SerializeField] private HorizontalLayoutGroup  _horizontalLayoutGroup;

        public Action<User> OnUserSelected = (User user) => {};
        public Action OnManageChildsClicked = () => {};
        
        private List<User>      _users;
        private List<UserItem>  _userItems = new List<UserItem>();
        private UserItem        _userItemPrefab;
        /// <summary>
        /// Written by ItemWillSelectedHandler and read by ItemSelectedHandler, so the will-select
        /// callback has to fire before the select callback, or a null or earlier user is reported.
        /// </summary>
        private User            _userWillSelected;
        
        public void OnManageChildsClick() 
        {
            OnManageChildsClicked();
        }
        
        public void ShowWith(List<User> users, UserItem userItemPrefab, bool firstLaunch)
        {
            _buttonManageChilds.gameObject.SetActive(false);
            _users = users;
            _userItemPrefab = userItemPrefab;
            
            // Clearing first means a repeated ShowWith replaces the row instead of adding a second
            // set of items.
            RemoveItems();
            CreateItems();

            StartCoroutine(CenterOnSelectedItemCoroutine());
        }

        private void RemoveItems()
        {
            foreach (var userItem in _userItems) 
            {
                GameObject.Destroy(userItem.gameObject);
            }
            _userItems.Clear();
        }
        
        private void CreateItems()
        {   
            // Stays true unless some non-default user already has IsSelected > 0; while true,
            // every item is initialised with its third flag set, not just the selected one.
            bool isFirstLaunch = true;
            foreach (var user in _users) 
            {
                if (user.IsSelected > 0 && user.IsDefault == 0)
                {
                    isFirstLaunch = false;
                    break;
                }
            }
            
            for (int i = 0; i < _users.Count; i++)
	        {
                var user = _users[i];                
                // Users with IsDefault other than 0 get no item at all.
                if (user.IsDefault == 0)
                {
                    var userItem = ViewUtil.Instantinate(_userItemPrefab, _transformContainer, false);
                    userItem.Init(user, false, user.IsSelected > 0 || isFirstLaunch);
                    userItem.OnSelected = ItemSelectedHandler;
                    userItem.OnWillSelected = ItemWillSelectedHandler;
                    _userItems.Add(userItem);    
                }
	        }

            // The right spacer is moved after the new items so it stays at the end of the row.
            _transformSpaceRight.SetAsLastSibling();
        }

        /// <summary>
        /// Runs when an item is about to be chosen: stores its user and clears the play icon,
        /// active state and bump on every other item.
        /// </summary>
        private void ItemWillSelectedHandler(UserItem userItem) 
        {
            _userWillSelected = userItem.User;
            _userItems.ForEach((UserItem item) => 
            {
                if (item != userItem) 
                {
                    item.HidePlayIcon();
                    item.Deactivate();

                    item.StopBump();
                }
            });
        }
        
        private void ItemSelectedHandler(UserItem userItem) 
        {
            // Reports the user stored by the will-select step, not the user of the item passed in.
            OnUserSelected(_userWillSelected);
        }

        private IEnumerator CenterOnSelectedItemCoroutine()
        {
            // Waits a frame so the layout has given the viewport and items their real widths
            // before they are read.
            yield return new WaitForEndOfFrame();

            float viewportWidth = _scrollRect.viewport.rect.width;
            // Reads the first item's width, so at least one non-default user must exist; all items
            // are taken to share this width.
            float itemHalfWidth = ((RectTransform)_userItems[0].transform).rect.width / 2f;

            // Padding lets the first and last items reach the viewport centre, e.g. viewport 1000,
            // item 200, spacing 20 gives 500 - 100 - 20 = 380 on each side.
            _layoutElementSpaceLeft.minWidth = _scrollRect.viewport.rect.width / 2f - itemHalfWidth - _horizontalLayoutGroup.spacing;
            _layoutElementSpaceRight.minWidth = _scrollRect.viewport.rect.width / 2f - itemHalfWidth - _horizontalLayoutGroup.spacing;

            // Waits again so the new padding is laid out before the content width is read.
            yield return new WaitForEndOfFrame();

            var userItem = _userItems.Find((UserItem item) => 
            {
                return item.User.IsSelected > 0;
            });

            if (userItem != null)
            {
                var itemRectTransform = (RectTransform)userItem.transform;
                
                float contentWidth = _scrollRect.content.rect.width;
                float itemCenter = (itemRectTransform.offsetMin.x + itemRectTransform.offsetMax.x) / 2f;
                // Maps the item's centre to a 0..1 scroll value, e.g. content 2000, viewport 1000,
                // centre 1000 gives (1000 - 500) / (2000 - 1000) = 0.5.
                _scrollRect.horizontalNormalizedPosition = (itemCenter - viewportWidth / 2f) / (contentWidth - viewportWidth);    
            }
        }
	}
}
