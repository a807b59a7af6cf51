/*
 * Makes the letter container draggable. StartScroll adds a collider sized to the letter row and a
 * Scroller component, then passes the container's horizontal position to OnScrollChanged on every
 * scroll change. StartScroll must be called before SwitchInertiaActivity, because _scroller stays
 * null until then.
 */
using System;
using UnityEngine;
using Velterel.Constants;
using Velterel.View.Components;

namespace Velterel.View.MainMenuManagers
{
	public class ScrollerManager
	{
		public System.Action<float> OnScrollChanged = (position) => { };

		private Transform _transformLettersContainer;
		private Scroller _scroller;

		public ScrollerManager(Transform transformLettersContainer)
		{
			this._transformLettersContainer = transformLettersContainer;
		}

		public void StartScroll()
		{
			BoxCollider2D boxCollider = this._transformLettersContainer.gameObject.AddComponent<BoxCollider2D>();
			boxCollider.size = new Vector2(RobotHandManager.TotalWidth, ViewValues.ViewHeight / 1.3f);
			// The container's origin sits at the row's left edge, so the collider is shifted right
			// by half its width to cover the letters.
			boxCollider.offset = new Vector2(boxCollider.size.x / 2, 1.5f);

			this._scroller = this._transformLettersContainer.gameObject.AddComponent<Scroller>();
			// The two bounds are the x positions at which the row's right edge meets the screen's
			// right edge and its left edge meets the screen's left edge.
			this._scroller.Init(this._transformLettersContainer, ViewValues.ViewWidthHalf - RobotHandManager.TotalWidth, -ViewValues.ViewWidthHalf);
			this._scroller.OnValueChanged = this.ScrollerValueChangedHandler;
		}

		public void SwitchInertiaActivity(bool active)
		{
			this._scroller.Inertia = active;
		}

		#region Impl

		private void ScrollerValueChangedHandler(Vector2 position)
		{
			// Ignores the vector it receives and reports the scroller's own Position.x.
			this.OnScrollChanged(this._scroller.Position.x);
		}
		#endregion
	}
}
