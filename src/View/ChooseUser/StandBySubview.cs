/*
 * Handles the add-a-kid prompt: each button click logs its own analytics event and then raises the
 * matching action. PressSkip is the no-action path; it logs a separate event and presses the skip
 * button through its bump animation rather than calling OnSkipClicked itself.
 */
using System;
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
	public class StandBySubview : FadingSubview
	{
        [SerializeField] private BumpButton     _buttonSkip;

        public Action OnSkipClicked = () => {};
        public Action OnAddKidClicked = () => {};
        
        public void OnSkipClick() 
        {
        	AnalyticsService.Log("CreateKidScreenSkip", string.Empty, string.Empty);
        	
            OnSkipClicked();
        }

        public void OnAddKidClick() 
        {
        	AnalyticsService.Log("CreateKidScreenAdd", string.Empty, string.Empty);
        	
            OnAddKidClicked();
        }

        public void PressSkip()
        {
        	AnalyticsService.Log("CreateKidScreenNoAction", string.Empty, string.Empty);
            _buttonSkip.BumpPress(true);
        }
	}
}
