/*
 * Lists the non-default users with remove controls, followed by an add-user tile, in a horizontal
 * scroll row. ShowWith keeps the caller's list, wires the add tile to OnAddClicked, rebuilds the
 * items, and starts a coroutine that pads the row and scrolls to its right end, where the add tile
 * sits. Removing asks for confirmation in a popup; on confirm the item shrinks away, and only then
 * is it taken out of both lists and destroyed and OnUserRemoved raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velterel.Model;
using Velterel.View.Components;
using Velterel.View.Utils;
using Velterel.View.Popups;
using Velterel.Service;
using Velterel.Constants;
using DG.Tweening;

namespace Velterel.View.ChooseUser
{
	public class UsersSubview : FadingSubview
	{
        [SerializeField] private Transform          _transformContainer;
        [SerializeField] private ScrollRect         _scrollRect;
        [SerializeField] private AddUser            _addUser;
        [SerializeField] private LayoutElement      _layoutElementSpaceLeft;
        [SerializeField] private LayoutElement      _layoutElementSpaceRight;
        [SerializeField] private HorizontalLayoutGroup  _horizontalLayoutGroup;

        public Action OnAddClicked = () => {};
        public Action OnContinueClicked = () => {};
        public Action OnUserRemoved = () => {};
        public Action<User> OnUserEdit = (User user) => {};
        
        /// <summary>
        /// Holds the same list object the caller passed, so removals made here also change the
        /// caller's list.
        /// </summary>
        private List<User>      _users;
        private List<UserItem>  _userItems = new List<UserItem>();
        
        public void OnContinueClick() 
        {
            OnContinueClicked();
        }
        
        public void ShowWith(List<User> users, UserItem userItemPrefab)
        {
        	_users = users;
        	// Copies the current delegate, so OnAddClicked must be set before ShowWith; a later
        	// assignment does not reach the add tile.
        	_addUser.OnAddClicked = OnAddClicked;
        	
            RemoveItems();
            CreateItems(userItemPrefab);

            StartCoroutine(CenterOnAddUserCoroutine());
        }

        private void RemoveItems()
        {
            foreach (var userItem in _userItems) 
            {
                GameObject.Destroy(userItem.gameObject);
            }
            _userItems.Clear();
        }
        
        private void CreateItems(UserItem userItemPrefab)
        {   
            for (int i = 0; i < _users.Count; i++)
	        {
                var user = _users[i];
                if (user.IsDefault == 0)
                {
                    var userItem = ViewUtil.Instantinate(userItemPrefab, _transformContainer, false);
                    userItem.Init(user, true, true);
                    userItem.OnWantRemove = WantRemoveHandler;
                    _userItems.Add(userItem);
                }
	        }

            // Child order ends as items, then the add tile, then the right spacer.
            _addUser.transform.SetAsLastSibling();
            _layoutElementSpaceRight.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Asks for confirmation with a localized message; nothing changes if the popup returns
        /// false.
        /// </summary>
        private void WantRemoveHandler(UserItem userItem)
        {
            string message = LocalizationModel.GetStringFor("In the event that a user is deleted, their statistics will be lost");
			string confirmText = LocalizationModel.GetStringFor("Delete");
			
        	var info = new ConfirmPopup.InputInfo(message, confirmText);
            PopupSystem.Instance.Show(PopupType.ConfirmPopup, info, 
               (object data) => 
               {
                  // The popup's result arrives as an object and is cast to bool, true meaning the
                  // delete was confirmed.
                  if((bool)data) {
                      userItem.Deactivate();
                      // Removal waits for the scale-down to finish so the item stays visible while
                      // it shrinks.
                      TweensUtil.DoScaleDown(userItem.transform, ()=> 
                      {
                          _userItems.Remove(userItem);
                          _users.Remove(userItem.User);
                          GameObject.Destroy(userItem.gameObject);
                          OnUserRemoved();
                      }); 
                  }
               }
            );
        }
        
        private void WantEditHandler(User userItem)
        {
            OnUserEdit(userItem);
        }

        private IEnumerator CenterOnAddUserCoroutine()
        {
            yield return new WaitForEndOfFrame();

            float viewportWidth = _scrollRect.viewport.rect.width;
            // The padding is sized from the add tile, not from a user item.
            float itemHalfWidth = ((RectTransform)_addUser.transform).rect.width / 2f;

            _layoutElementSpaceLeft.minWidth = _scrollRect.viewport.rect.width / 2f - itemHalfWidth - _horizontalLayoutGroup.spacing;
            // Right padding equals left so the add tile can reach the viewport centre.
            _layoutElementSpaceRight.minWidth = _layoutElementSpaceLeft.minWidth;

            yield return new WaitForEndOfFrame();
            
            // 1 is the far right end, which, with the right padding, puts the add tile in the
            // middle.
            _scrollRect.horizontalNormalizedPosition = 1f;
        }
	}
}
